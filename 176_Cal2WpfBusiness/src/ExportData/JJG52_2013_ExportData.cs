/*
 * Builds the cell values that fill a spreadsheet certificate or record template for a dial
 * pressure gauge calibration whose test data is a JJG52_2013_TestIemData, each value an NPOIValue
 * carrying a sheet name, two integer positions and a value. The two info methods start from the
 * list their PressureExportDataBase override returns and append to it, while the two GetData
 * methods start from an empty list and write only the sheet the caller passes in. Each of these
 * four casts its input with as and adds nothing of its own when the cast gives null.
 * GetRemainingTemplateSheetNames picks the one template sheet to keep from the gauge type, the
 * export type, the pass status and the profile's cycle count, and falls back to the base class for
 * anything it does not match.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Math = System.Math;
namespace Cal2.Wpf.Business.ExportData
{
    public class JJG52_2013_ExportData : PressureExportDataBase
    {
        #region 实例变量
        /// <summary>
        /// Row where the first calibration point of the first cycle lands in GetData_TestDataInfo;
        /// later points move down one row each from here.
        /// </summary>
        private const int FIRSTLINE = 24;
        /// <summary>
        /// Row spacing between cycle blocks in GetData_TestDataInfo: each cycle's readings sit 35
        /// rows below the previous cycle's, and readings whose CycleNumber is above 3 are pushed
        /// down one more block.
        /// </summary>
        private const int INTERVALSROWNUMBER = 35;
        /// <summary>
        /// Row of the first final-result line in GetData_TestDataInfo; each further non-null final
        /// result takes the next row.
        /// </summary>
        private const int FINALRESULTROWNUMBER = 130;
        #endregion
        /// <summary>
        /// Adds gauge-specific fields to the info sheet after the base fields; only
        /// PressureGaugeInfo records get anything extra, and the subtype checks below decide which
        /// extra cells appear.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> list = base.GetInfo_UUTInfo_UUTIndexInfo();
            // The as-cast yields null for any UUTInfo that is not a PressureGaugeInfo, in which
            // case the base list is returned untouched.
            var uutInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            if (uutInfo != null)
            {
                // Only electric contact gauges carry InstrumentType, written at positions 21, 3.
                if (uutInfo is ElectricContactPressureGaugeInfo)
            {
                    list.Add(new NPOIValue(InfoSheetName, 21, 3, ((ElectricContactPressureGaugeInfo)uutInfo).InstrumentType));
                }   
                //针对所有压力表类型，添加止销类型，因为在ACAL不可能有止销压力表的输入/输出信号，为了方便所以只在仪表界面输入。
                list.Add(new NPOIValue(InfoSheetName, 23, 3, uutInfo.StopPin));
                // Dial gauges add four values at positions 25 to 31 in steps of two, all read from
                // the same DialPressureGaugeInfo; the two type checks are independent ifs, so an
                // object matching both would get both groups.
                if (uutInfo is DialPressureGaugeInfo)
                {
                    list.Add(new NPOIValue(InfoSheetName, 25, 3, ((DialPressureGaugeInfo)uutInfo).ScaleMultiplier));   
                    list.Add(new NPOIValue(InfoSheetName, 27, 3, ((DialPressureGaugeInfo)uutInfo).RangeDownNoMultiplier));    
                    list.Add(new NPOIValue(InfoSheetName, 29, 3, ((DialPressureGaugeInfo)uutInfo).RangeUpNoMultiplier));
                    list.Add(new NPOIValue(InfoSheetName, 31, 3, ((DialPressureGaugeInfo)uutInfo).ResolutionNoMultiplier));    
                }
            }
            return list;
        }
        /// <summary>
        /// Adds per-test-item setting texts, notes, the overall result and a compact pressure table
        /// to the info sheet, on top of what the base override returned.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> list = base.GetInfo_CalibrationResultInfo();
                // Nothing beyond the base cells is added unless TestData is a
                // JJG52_2013_TestIemData.
                var testDataTemp = TestData as JJG52_2013_TestIemData;
                if (testDataTemp != null)
                {
                // Empty result messages are filled from the test item's ToString and stored back
                // on the test data object, so the text stays on that object after export; a
                // message that already has text is never overwritten.
                if (string.IsNullOrEmpty(testDataTemp.ReadingErrorResultMessage))
                {
                testDataTemp.ReadingErrorResultMessage = testDataTemp.TestItemOfReadingError.ToString();
            }
                if (string.IsNullOrEmpty(testDataTemp.HysteresisErrorResultMessage))
                {
                testDataTemp.HysteresisErrorResultMessage = testDataTemp.TestItemOfHysteresisError.ToString();
            }
                if (string.IsNullOrEmpty(testDataTemp.TappedChangesResultMessage))
                {
                    testDataTemp.TappedChangesResultMessage = testDataTemp.TestItemOfTappedChanges.ToString();
                }
                // Setting texts go to third-argument position 20 and notes to 21; rows 7, 9, 11,
                // 13, 15, 17 and 19 hold the core items, and rows 14, 16 and 18 hold the oxygen,
                // test-indicator and double-indicator items, so the two groups interleave.
                list.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(testDataTemp.TestItemOfAppearanceCheckWithCode)));
                list.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(testDataTemp.TestItemOfIndicatorSmothnessWithCode)));
                list.Add(new NPOIValue(InfoSheetName, 11, 20, GetCalItemSettingTxt(testDataTemp.TestItemOfIsPassZeroErrorWithCode)));
                list.Add(new NPOIValue(InfoSheetName, 12, 20, testDataTemp.TestItemOfIsPassZeroErrorWithCode.Note));    //压力源到零点误差 否通过时，判定依据为输出回零值与一级要点的误差  和“当为再校时，由客户自行判定。”特殊，波加入备注，考虑到完整性，其他压力表类型的判定依据也写入备注
                list.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(testDataTemp.TestItemOfReadingErrorWithCode)));
                list.Add(new NPOIValue(InfoSheetName, 15, 20, GetCalItemSettingTxt(testDataTemp.TestItemOfHysteresisErrorWithCode)));
                list.Add(new NPOIValue(InfoSheetName, 17, 20, GetCalItemSettingTxt(testDataTemp.TestItemOfTappedChangesWithCode)));
                list.Add(new NPOIValue(InfoSheetName, 19, 20, GetCalItemSettingTxt(testDataTemp.TestItemOfOtherCheckWithCode)));
                list.Add(new NPOIValue(InfoSheetName, 14, 20, GetCalItemSettingTxt(testDataTemp.TestItemOfOxygenPressureGaugeWithCode)));
                list.Add(new NPOIValue(InfoSheetName, 16, 20, GetCalItemSettingTxt(testDataTemp.TestItemOfTestIndicatorGaugeWithCode)));
                list.Add(new NPOIValue(InfoSheetName, 18, 20, GetCalItemSettingTxt(testDataTemp.TestItemOfDoubleIndicatorWithCode)));
                // Notes are written only for some items; reading error, hysteresis, tapped changes
                // and other check get a setting text here but no note.
                list.Add(new NPOIValue(InfoSheetName, 7, 21, testDataTemp.TestItemOfAppearanceCheckWithCode.Note));
                list.Add(new NPOIValue(InfoSheetName, 9, 21, testDataTemp.TestItemOfIndicatorSmothnessWithCode.Note));
                list.Add(new NPOIValue(InfoSheetName, 11, 21, testDataTemp.TestItemOfIsPassZeroErrorWithCode.Note));
                list.Add(new NPOIValue(InfoSheetName, 14, 21, testDataTemp.TestItemOfOxygenPressureGaugeWithCode.Note));
                list.Add(new NPOIValue(InfoSheetName, 16, 21, testDataTemp.TestItemOfTestIndicatorGaugeWithCode.Note));
                list.Add(new NPOIValue(InfoSheetName, 18, 21, testDataTemp.TestItemOfDoubleIndicatorWithCode.Note));
                // Electric contact dial gauges also get their electric-contact reading-error
                // message and the two insulation items; for every other type these cells are not
                // written by this method.
                if (testDataTemp.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
                {
                    if (string.IsNullOrEmpty(testDataTemp.ElectricContactReadingErrorResultMessage))
                    {
                        testDataTemp.ElectricContactReadingErrorResultMessage = testDataTemp.TestItemOfElectricContactReadingError.ToString();
                    }
                    list.Add(new NPOIValue(InfoSheetName, 21, 20, testDataTemp.ElectricContactReadingErrorResultMessage));
                    list.Add(new NPOIValue(InfoSheetName, 23, 20, GetCalItemSettingTxt(testDataTemp.TestItemOfInsulationResistanceWithCode)));
                    list.Add(new NPOIValue(InfoSheetName, 25, 20, GetCalItemSettingTxt(testDataTemp.TestItemOfInsulationStrengthWithCode)));
                    list.Add(new NPOIValue(InfoSheetName, 23, 21, testDataTemp.TestItemOfInsulationResistanceWithCode.Note));
                    list.Add(new NPOIValue(InfoSheetName, 25, 21, testDataTemp.TestItemOfInsulationStrengthWithCode.Note));
            }
                // The overall result sits at 28, 20 whatever the gauge type.
                list.Add(new NPOIValue(InfoSheetName, 28, 20, GetCalItemSettingTxt(testDataTemp.TestResultWithCode)));

        // i counts only written points, so null entries in PressureData leave no gap: for [a,
        // null, b], a lands at position 3 and b at 4.
        int i = 0;
                IList<RoundTripDialPressureGaugeSetPointData> pressureData = testDataTemp.PressureData;
                if (pressureData != null && pressureData.Count > 0)
                {
                    foreach (RoundTripDialPressureGaugeSetPointData  x in pressureData )
                   { var PressureDataTemp = x;  
                   if (PressureDataTemp == null) continue;
                // Each point fills positions 27 to 32 on its own row: sequence number, set point,
                // then the ascending and descending reference strings and the ascending and
                // descending tapped strings.
                list.Add(new NPOIValue(InfoSheetName, 3 + i, 27, PressureDataTemp.CalibrationPoint.SequenceNumber));
                list.Add(new NPOIValue(InfoSheetName, 3 + i, 28, PressureDataTemp.CalibrationPoint.SetPoint));
                list.Add(new NPOIValue(InfoSheetName, 3 + i, 29, PressureDataTemp.AscRefValueString));
                list.Add(new NPOIValue(InfoSheetName, 3 + i, 30, PressureDataTemp.DescRefValueString));
                list.Add(new NPOIValue(InfoSheetName, 3 + i, 31, PressureDataTemp.AscTappedValueString));
                list.Add(new NPOIValue(InfoSheetName, 3 + i, 32, PressureDataTemp.DescTappedValueString));
                i++;
                    }

                }
            }
            return list;
        }

        /// <summary>
        /// Writes the summary of tolerances, maximum errors and item results for one test data set
        /// to the given sheet; unlike the info methods it starts from an empty list rather than the
        /// base result.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> list = new List<NPOIValue>();
            var testDataTemp = testDataBase as JJG52_2013_TestIemData;
            if (testDataTemp != null)
            {
                // Reading error uses position 1, hysteresis 3 and tapped changes 5, each in the
                // same row pattern: rows 2 and 3 for the 0 variants, 5 and 6 for the 90 variants,
                // 7 to 10 for the overall tolerance and maximum in both ConvertToStringWithoutUnit
                // and full form, and 11 and 12 for the percent forms.
                list.Add(new NPOIValue(sheetName, 2, 1, testDataTemp.ToleranceOfReadingStr0NoUnit));
                list.Add(new NPOIValue(sheetName, 3, 1, testDataTemp.MaxReadingErrorStr0));
                list.Add(new NPOIValue(sheetName, 5, 1, testDataTemp.ToleranceOfReadingStr90NoUnit));
                list.Add(new NPOIValue(sheetName, 6, 1, testDataTemp.MaxReadingErrorStr90));
                list.Add(new NPOIValue(sheetName, 7, 1, ConvertToStringWithoutUnit(testDataTemp.ToleranceOfReadingStr)));
                list.Add(new NPOIValue(sheetName, 8, 1, testDataTemp.ToleranceOfReadingStr));
                list.Add(new NPOIValue(sheetName, 9, 1, testDataTemp.MaxReadingErrorStr));
                list.Add(new NPOIValue(sheetName, 10, 1, ConvertToStringWithoutUnit(testDataTemp.MaxReadingErrorStr)));
                list.Add(new NPOIValue(sheetName, 11, 1, testDataTemp.ToleranceOfReadingPercentStr));
                list.Add(new NPOIValue(sheetName, 12, 1, testDataTemp.MaxReadingErrorPercentStr));
                // The null-conditional chain makes the comparison false when the list is null, so
                // this block is skipped for both a null and an empty list.
                if (testDataTemp?.PressureDataFinalResult?.Count > 0)
                {
                    // Takes the first non-null final result whose SetPoint equals exactly 0; if no
                    // point has set point 0, row 13 stays unwritten.
                    DialPressureGaugeSetPointFinalResult finalresult0 = testDataTemp.PressureDataFinalResult.FirstOrDefault(s => s != null && s.SetPoint == 0);
                    if (finalresult0 != null)
                    {
                        list.Add(new NPOIValue(sheetName, 13, 1, finalresult0.MaxReadingErrorString));
            }
                }

                list.Add(new NPOIValue(sheetName, 2, 3, testDataTemp.ToleranceOfHysteresisError0StrNoUnit));
                list.Add(new NPOIValue(sheetName, 3, 3, testDataTemp.MaxHysteresisErrorStr0));
                list.Add(new NPOIValue(sheetName, 5, 3, testDataTemp.ToleranceOfHysteresisError90StrNoUnit));
                list.Add(new NPOIValue(sheetName, 6, 3, testDataTemp.MaxHysteresisErrorStr90));
                list.Add(new NPOIValue(sheetName, 7, 3, ConvertToStringWithoutUnit(testDataTemp.ToleranceOfHysteresisErrorStr)));
                list.Add(new NPOIValue(sheetName, 8, 3, testDataTemp.ToleranceOfHysteresisErrorStr));
                list.Add(new NPOIValue(sheetName, 9, 3, testDataTemp.MaxHysteresisErrorStr));
                list.Add(new NPOIValue(sheetName, 10, 3, ConvertToStringWithoutUnit(testDataTemp.MaxHysteresisErrorStr)));
                list.Add(new NPOIValue(sheetName, 11, 3, testDataTemp.ToleranceOfHysteresisErrorPercentStr));
                list.Add(new NPOIValue(sheetName, 12, 3, testDataTemp.MaxHysteresisErrorPercentStr));

                list.Add(new NPOIValue(sheetName, 2, 5, testDataTemp.ToleranceOfTappedChangesStr0NoUnit));
                list.Add(new NPOIValue(sheetName, 3, 5, testDataTemp.MaxTappedChangesStr0));
                list.Add(new NPOIValue(sheetName, 5, 5, testDataTemp.ToleranceOfTappedChangesStr90NoUnit));
                list.Add(new NPOIValue(sheetName, 6, 5, testDataTemp.MaxTappedChangesStr90));
                list.Add(new NPOIValue(sheetName, 7, 5, ConvertToStringWithoutUnit(testDataTemp.ToleranceOfTappedChangesStr)));
                list.Add(new NPOIValue(sheetName, 8, 5, testDataTemp.ToleranceOfTappedChangesStr));
                list.Add(new NPOIValue(sheetName, 9, 5, testDataTemp.MaxTappedChangesStr));
                list.Add(new NPOIValue(sheetName, 10, 5, ConvertToStringWithoutUnit(testDataTemp.MaxTappedChangesStr)));
                list.Add(new NPOIValue(sheetName, 11, 5, testDataTemp.ToleranceOfTappedChangesPercentStr));
                list.Add(new NPOIValue(sheetName, 12, 5, testDataTemp.MaxTappedChangesPercentStr));

                // Item setting texts run down position 7 in steps of two from row 2, with the
                // overall result at row 17; NoPassContent goes to row 2 of position 8.
                list.Add(new NPOIValue(sheetName, 2, 7, GetCalItemSettingTxt(testDataTemp.TestItemOfAppearanceCheckWithCode)));
                list.Add(new NPOIValue(sheetName, 4, 7, GetCalItemSettingTxt(testDataTemp.TestItemOfIndicatorSmothnessWithCode)));
                list.Add(new NPOIValue(sheetName, 6, 7, GetCalItemSettingTxt(testDataTemp.TestItemOfIsPassZeroErrorWithCode)));
                list.Add(new NPOIValue(sheetName, 8, 7, GetCalItemSettingTxt(testDataTemp.TestItemOfReadingErrorWithCode)));
                list.Add(new NPOIValue(sheetName, 10, 7, GetCalItemSettingTxt(testDataTemp.TestItemOfHysteresisErrorWithCode)));
                list.Add(new NPOIValue(sheetName, 12, 7, GetCalItemSettingTxt(testDataTemp.TestItemOfTappedChangesWithCode)));
                list.Add(new NPOIValue(sheetName, 14, 7, GetCalItemSettingTxt(testDataTemp.TestItemOfOtherCheckWithCode)));
                list.Add(new NPOIValue(sheetName, 17, 7, GetCalItemSettingTxt(testDataTemp.TestResultWithCode)));

                list.Add(new NPOIValue(sheetName, 2, 8, testDataTemp.NoPassContent));
                // Electric contact dial gauges add tolerance and maximum values at positions 12
                // and 14, their item results at 16, and a per-point switching table starting at
                // row 3 across positions 18 to 38.
                if (testDataTemp.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
                {
                    list.Add(new NPOIValue(sheetName, 2, 12, testDataTemp.ToleranceOfElectricContactSetPointDeviationStr));
                    list.Add(new NPOIValue(sheetName, 3, 12, testDataTemp.ToleranceOfElectricContactSetPointDeviationMegnetic));
                    list.Add(new NPOIValue(sheetName, 4, 12, testDataTemp.MaxElectricContactSetPointDeviationStr));
                    list.Add(new NPOIValue(sheetName, 5, 12, ConvertToStringWithoutUnit(testDataTemp.ToleranceOfElectricContactSetPointDeviationStr)));
                    list.Add(new NPOIValue(sheetName, 8, 12, testDataTemp.MaxElectricContactSetPointDeviationPercentStr));
                    list.Add(new NPOIValue(sheetName, 2, 14, testDataTemp.ToleranceOfElectricContactDifferentialGap));
                    list.Add(new NPOIValue(sheetName, 3, 14, testDataTemp.MaxElectricContactDifferentialGap));
                    list.Add(new NPOIValue(sheetName, 6, 14, testDataTemp.MaxElectricContactDifferentialGapPercentStr));
                    list.Add(new NPOIValue(sheetName, 2, 16, GetCalItemSettingTxt(testDataTemp.TestItemOfElectricContactReadingErrorWithCode)));
                    list.Add(new NPOIValue(sheetName, 4, 16, GetCalItemSettingTxt(testDataTemp.TestItemOfInsulationResistanceWithCode)));
                    // Insulation resistance also gets its raw Value at row 6, besides its setting
                    // text at row 4.
                    list.Add(new NPOIValue(sheetName, 6, 16, testDataTemp.TestItemOfInsulationResistanceWithCode.Value));
                    list.Add(new NPOIValue(sheetName, 8, 16, GetCalItemSettingTxt(testDataTemp.TestItemOfInsulationStrengthWithCode)));
                    list.Add(new NPOIValue(sheetName, 10, 16, GetCalItemSettingTxt(testDataTemp.TestItemOfElectricContactDifferentialGapErrorWithCode)));
                    // jj advances only for non-null points, so the switching table has no gaps
                    // where ElectricContactPressureData holds nulls.
                    int jj = 0;
                    if (testDataTemp.ElectricContactPressureData != null && testDataTemp.ElectricContactPressureData.Count > 0)
                    {
                        foreach (ElectricContactPressureGaugeSetPointData q in testDataTemp.ElectricContactPressureData)
                        { var ECPressureDataTemp = q;
                    if (ECPressureDataTemp == null) continue;
                            list.Add(new NPOIValue(sheetName, 3 + jj, 18, ECPressureDataTemp.CalibrationPoint.SequenceNumber));
                            list.Add(new NPOIValue(sheetName, 3 + jj, 19, ECPressureDataTemp.CalibrationPoint.BindingSetPoint));
                            list.Add(new NPOIValue(sheetName, 3 + jj, 20, ECPressureDataTemp.AscSwitchingValueStr));
                            list.Add(new NPOIValue(sheetName, 3 + jj, 21, ECPressureDataTemp.DescSwitchingValueStr));
                            list.Add(new NPOIValue(sheetName, 3 + jj, 22, ECPressureDataTemp.AscSetPointDeviationStr));
                            list.Add(new NPOIValue(sheetName, 3 + jj, 23, ECPressureDataTemp.DescSetPointDeviationStr));
                            list.Add(new NPOIValue(sheetName, 3 + jj, FIRSTLINE, ECPressureDataTemp.DifferentialGapStr));
                            list.Add(new NPOIValue(sheetName, 3 + jj, 25, ECPressureDataTemp.SetPointDeviationStr));
                            list.Add(new NPOIValue(sheetName, 3 + jj, 26, ECPressureDataTemp.IsSetPointErrorPass));
                            list.Add(new NPOIValue(sheetName, 3 + jj, 27, ECPressureDataTemp.IsDifferentialGapPass));
                            list.Add(new NPOIValue(sheetName, 3 + jj, 28, ECPressureDataTemp.IsPass));
                            list.Add(new NPOIValue(sheetName, 3 + jj, 29, ECPressureDataTemp.AltitudeCorrectionString));
                            list.Add(new NPOIValue(sheetName, 3 + jj, 30, ECPressureDataTemp.IsUpperLimitSetPoint));
                            // Uncertainty cells are written only when Uncertainty.Value is
                            // present; the first cell is that value divided by K, e.g. 0.02 with K
                            // = 2 gives 0.01, followed by K, the value itself and its formatted
                            // string.
                            if (ECPressureDataTemp.SetPointUncertainty?.Uncertainty != null)
                            {
                                list.Add(new NPOIValue(sheetName, 3 + jj, 31, ECPressureDataTemp.SetPointUncertainty.Uncertainty.Value / ECPressureDataTemp.SetPointUncertainty.K));
                                list.Add(new NPOIValue(sheetName, 3 + jj, 32, ECPressureDataTemp.SetPointUncertainty.K));
                                list.Add(new NPOIValue(sheetName, 3 + jj, 33, ECPressureDataTemp.SetPointUncertainty.Uncertainty.Value));
                                list.Add(new NPOIValue(sheetName, 3 + jj, 34, ECPressureDataTemp.SetPointUncertainty.EUncertaintyString));
                            }
                            // The differential-gap uncertainty follows the same four-cell pattern,
                            // again written only when its value is present.
                            if (ECPressureDataTemp.DifferentialGapUncertainty?.Uncertainty != null)
                            {
                                list.Add(new NPOIValue(sheetName, 3 + jj, INTERVALSROWNUMBER, ECPressureDataTemp.DifferentialGapUncertainty.Uncertainty.Value / ECPressureDataTemp.DifferentialGapUncertainty.K));
                                list.Add(new NPOIValue(sheetName, 3 + jj, 36, ECPressureDataTemp.DifferentialGapUncertainty.K));
                                list.Add(new NPOIValue(sheetName, 3 + jj, 37, ECPressureDataTemp.DifferentialGapUncertainty.Uncertainty.Value));
                                list.Add(new NPOIValue(sheetName, 3 + jj, 38, ECPressureDataTemp.DifferentialGapUncertainty.EUncertaintyString));
                            }
                            jj++;
                        }

                    }

                }
                // When any over-pressure record is flagged automatic, true goes to row 1 of
                // position 45 and a duration to row 2; the duration comes from the first record in
                // the list, which need not be the flagged one, and 0 is written when that lookup
                // yields nothing.
                if (testDataTemp.OverPressureRecord != null && testDataTemp.OverPressureRecord.Count > 0)
                {
                    if (testDataTemp.OverPressureRecord.Any(i => i.IsAutoOverPressure))
                    {
                        list.Add(new NPOIValue(sheetName, 1, 45, true));
                        list.Add(new NPOIValue(sheetName, 2, 45, testDataTemp.OverPressureRecord.FirstOrDefault()?.SetDuration ?? 0));
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Writes every raw reading row and every final-result row of one test data set to the
        /// given sheet; reading rows are placed by cycle block and point, and final results are
        /// stacked from FINALRESULTROWNUMBER down.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> list = new List<NPOIValue>();
            var testDataTemp = testDataBase as JJG52_2013_TestIemData;
            if (testDataTemp != null)
            {
                if (testDataTemp.PressureData != null && testDataTemp.PressureData.Count > 0)
                {
                // Null entries still consume an index i, so their slot in the layout is left blank
                // rather than closed up, unlike the final-result list below.
                for (int i = 0; i < testDataTemp.PressureData.Count; i++)
                { 
                    var PressureData = testDataTemp.PressureData[i];
                    if (PressureData == null) continue;
                    // PressureData is read as groups of Profile.Cycles entries per calibration
                    // point: i / Cycles picks the point, which moves one row, and i % Cycles picks
                    // the cycle, which moves a whole 35-row block. With Cycles = 2, i = 0..3 give
                    // rows 24, 59, 25, 60. Profile must be set and Cycles non-zero, since integer
                    // division by zero throws.
                    int rowIndex = FIRSTLINE + i / testDataTemp.Profile.Cycles + i % testDataTemp.Profile.Cycles * INTERVALSROWNUMBER;
                    // Readings whose CycleNumber exceeds 3 are pushed one further block down, so a
                    // computed row of 59 becomes 94.
                    if (PressureData?.CycleNumber > 3)
                    {
                        rowIndex = rowIndex + INTERVALSROWNUMBER;
                    }
                    // Positions 1 to 4 carry sequence number, bound set point and both reference
                    // strings for every reading, whichever branch below fills 5 to 8.
                    list.Add(new NPOIValue(sheetName, rowIndex, 1, PressureData.SequenceNumber));
                    list.Add(new NPOIValue(sheetName, rowIndex, 2, PressureData.CalibrationPoint.BindingSetPoint));
                    list.Add(new NPOIValue(sheetName, rowIndex, 3, PressureData.AscRefValueString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 4, PressureData.DescRefValueString));

                    // For plain pressure gauges (not electric contact) at a point that
                    // IsVacuumDirectionCheckPoint accepts, the four readings are replaced by
                    // remark text: a negative reading gets the pass remark, zero or positive the
                    // fail remark. Positions 5 to 8 are ascending untapped, descending untapped,
                    // ascending tapped, descending tapped.
                    if (CalRecord.UUTInfo is PressureGaugeInfo && !(CalRecord.UUTInfo is ElectricContactPressureGaugeInfo) && testDataTemp != null && testDataTemp.IsVacuumDirectionCheckPoint(PressureData))
                    {
                        list.Add(new NPOIValue(sheetName, rowIndex, 5, PressureData.AscNotTappedValue < 0 ? GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckPassRemark : GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckFailRemark));
                        list.Add(new NPOIValue(sheetName, rowIndex, 6, PressureData.DescNotTappedValue < 0 ? GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckPassRemark : GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckFailRemark));
                        list.Add(new NPOIValue(sheetName, rowIndex, 7, PressureData.AscTappedValue < 0 ? GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckPassRemark : GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckFailRemark));
                        list.Add(new NPOIValue(sheetName, rowIndex, 8, PressureData.DescTappedValue < 0 ? GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckPassRemark : GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckFailRemark));
                    }
                    else
                    {
                        // With the global ZeroPointDisplayAsText switch on, the zero set point of
                        // a plain pressure gauge is shown as pass or fail text instead of numbers;
                        // the remark pair used depends on the gauge's StopPin flag.
                        if (GlobalParam.Instance.DialPressureGauge.ZeroPointDisplayAsText && CalRecord.UUTInfo is PressureGaugeInfo uut
                                                                                  && !(CalRecord.UUTInfo is ElectricContactPressureGaugeInfo)
                                                                                  && PressureData.SetPoint == 0)
                        {
                            // Under WithoutReference the reference is the set point itself, which
                            // is 0 in this branch; otherwise the measured ascending and descending
                            // reference values are used, each paired with readings of the same
                            // direction.
                            bool isCompressRelative = testDataTemp.CalculationMethod == DomainModel.CalculationMethod.WithoutReference;
                            double refValue = isCompressRelative ? PressureData.SetPoint : PressureData.AscRefValue;
                            double refValue2 = isCompressRelative ? PressureData.SetPoint : PressureData.DescRefValue;
                            // A reading fails when its distance from the reference exceeds the
                            // absolute tolerance, and equality passes. E.g. tolerance 0.1,
                            // reference 0, reading 0.15 gives 0.15 > 0.1 and the fail remark,
                            // while a reading of 0.1 gives the pass remark.
                            if (Math.Abs(PressureData.AscNotTappedValue - refValue) >
                                Math.Abs(PressureData.ToleranceOfReading))
                                list.Add(new NPOIValue(sheetName, rowIndex, 5, uut.StopPin ? GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointFailRemark : GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointFailRemark));
                            else
                                list.Add(new NPOIValue(sheetName, rowIndex, 5, uut.StopPin ? GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointPassRemark : GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointPassRemark));
                            if (Math.Abs(PressureData.DescNotTappedValue - refValue2) >
                                Math.Abs(PressureData.ToleranceOfReading))
                                list.Add(new NPOIValue(sheetName, rowIndex, 6, uut.StopPin ? GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointFailRemark : GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointFailRemark));
                            else
                                list.Add(new NPOIValue(sheetName, rowIndex, 6, uut.StopPin ? GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointPassRemark : GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointPassRemark));
                            if (Math.Abs(PressureData.AscTappedValue - refValue) >
                                Math.Abs(PressureData.ToleranceOfReading))
                                list.Add(new NPOIValue(sheetName, rowIndex, 7, uut.StopPin ? GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointFailRemark : GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointFailRemark));
                            else
                                list.Add(new NPOIValue(sheetName, rowIndex, 7, uut.StopPin ? GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointPassRemark : GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointPassRemark));
                            if (Math.Abs(PressureData.DescTappedValue - refValue2) >
                                Math.Abs(PressureData.ToleranceOfReading))
                                list.Add(new NPOIValue(sheetName, rowIndex, 8, uut.StopPin ? GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointFailRemark : GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointFailRemark));
                            else
                                list.Add(new NPOIValue(sheetName, rowIndex, 8, uut.StopPin ? GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointPassRemark : GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointPassRemark));
                        }
                        else
                        {
                            // In every other case the four readings are written as their formatted
                            // strings.
                            list.Add(new NPOIValue(sheetName, rowIndex, 5, PressureData.AscNotTappedValueString));
                            list.Add(new NPOIValue(sheetName, rowIndex, 6, PressureData.DescNotTappedValueString));
                            list.Add(new NPOIValue(sheetName, rowIndex, 7, PressureData.AscTappedValueString));
                            list.Add(new NPOIValue(sheetName, rowIndex, 8, PressureData.DescTappedValueString));
                        }
                    }
                    // The remaining positions are written for every reading row, regardless of
                    // which branch filled positions 5 to 8.
                    list.Add(new NPOIValue(sheetName, rowIndex, 9, PressureData.AscTappedChangeValueString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 10, PressureData.DescTappedChangeValueString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 11, PressureData.ToleranceOfReadingString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 12, PressureData.AscReadingErrorString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 13, PressureData.DescReadingErrorString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 14, PressureData.ReadingErrorString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 15, PressureData.ToleranceOfHysteresisError));
                    list.Add(new NPOIValue(sheetName, rowIndex, 16, PressureData.HysteresisErrorString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 19, PressureData.AscNotTappedReadingErrorString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 20, PressureData.AscTappedReadingErrorString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 21, PressureData.DescNotTappedReadingErrorString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 22, PressureData.DescTappedReadingErrorString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 25, PressureData.ToleranceOfTappedChanges));
                    list.Add(new NPOIValue(sheetName, rowIndex, 26, PressureData.AscNotTappedCorrectionValueString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 27, PressureData.DescNotTappedCorrectionValueString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 28, PressureData.AscTappedCorrectionValueString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 29, PressureData.DescTappedCorrectionValueString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 30, PressureData.AltitudeCorrectionString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 31, PressureData.AscNotTappedRefValueString));
                    list.Add(new NPOIValue(sheetName, rowIndex, 32, PressureData.DescNotTappedRefValueString));

                }
                }

                // k starts at FINALRESULTROWNUMBER (130) and grows only for non-null results, so
                // three results with a null in the middle land on rows 130 and 131.
                if (testDataTemp.PressureDataFinalResult != null && testDataTemp.PressureDataFinalResult.Count > 0)
                {
                    int k = FINALRESULTROWNUMBER;
                    foreach (var PressureDataFinalResultTemp in testDataTemp.PressureDataFinalResult)
                    {
                        if (PressureDataFinalResultTemp == null) continue;
                        list.Add(new NPOIValue(sheetName, k, 1, PressureDataFinalResultTemp.CalibrationPoint.SequenceNumber));
                        list.Add(new NPOIValue(sheetName, k, 2, PressureDataFinalResultTemp.CalibrationPoint.BindingSetPoint));
                        list.Add(new NPOIValue(sheetName, k, 3, PressureDataFinalResultTemp.AscAcerageValueString));
                        list.Add(new NPOIValue(sheetName, k, 4, PressureDataFinalResultTemp.DescAverageValueString));
                        list.Add(new NPOIValue(sheetName, k, 5, PressureDataFinalResultTemp.AverageValueString));
                        list.Add(new NPOIValue(sheetName, k, 6, PressureDataFinalResultTemp.MaxDifferenceString));
                        list.Add(new NPOIValue(sheetName, k, 7, PressureDataFinalResultTemp.MaxReadingErrorString));
                        list.Add(new NPOIValue(sheetName, k, 8, PressureDataFinalResultTemp.MaxHysteresisErrorString));
                        list.Add(new NPOIValue(sheetName, k, 9, PressureDataFinalResultTemp.MaxTappingErrorString));
                        list.Add(new NPOIValue(sheetName, k, 11,PressureDataFinalResultTemp.UUTValueAtMaxErrorString));
                        list.Add(new NPOIValue(sheetName, k, 12, PressureDataFinalResultTemp.IsReadingErrorPass));
                        list.Add(new NPOIValue(sheetName, k, 13, PressureDataFinalResultTemp.IsHysteresisErrorPass));
                        list.Add(new NPOIValue(sheetName, k, 14, PressureDataFinalResultTemp.IsTappingErrorPass));
                        list.Add(new NPOIValue(sheetName, k, 15, PressureDataFinalResultTemp.AscUUTValueAtMaxErrorString));
                        list.Add(new NPOIValue(sheetName, k, 16, PressureDataFinalResultTemp.DescUUTValueAtMaxErrorString));
                        // Same uncertainty layout as the switching table: Value / K, K, Value,
                        // then the formatted string, skipped when no value is present.
                        if (PressureDataFinalResultTemp.Uncertainty?.Uncertainty != null)
                        {
                            list.Add(new NPOIValue(sheetName, k, 18, PressureDataFinalResultTemp.Uncertainty.Uncertainty.Value / PressureDataFinalResultTemp.Uncertainty.K));
                            list.Add(new NPOIValue(sheetName, k, 19, PressureDataFinalResultTemp.Uncertainty.K));
                            list.Add(new NPOIValue(sheetName, k, 20, PressureDataFinalResultTemp.Uncertainty.Uncertainty.Value));
                            list.Add(new NPOIValue(sheetName, k, 21, PressureDataFinalResultTemp.Uncertainty.EUncertaintyString));
                        }

                        k++;
                    }
                   
                }
            }
            return list;
        }
        #region 实现父类抽象方法
        /// <summary>
        /// Extends the base sheet-name list with the thirteen electric contact template keys; they
        /// are added to whatever list the base getter returns, so that list is changed in place.
        /// </summary>
        public override List<string> AllSheetNames
        {
            get
            {
                List<string> list = base.AllSheetNames;
                list.AddRange(new List<string> { SHEETNAME_SELVENO_CERTIFICATE_CONTACT, SHEETNAME_SELVENO_NOTICE_CONTACT, SHEETNAME_SELVENO_CERTIFICATE_CONTACT_BLANK, SHEETNAME_SELVENO_NOTICE_CONTACT_BLANK, SHEETNAME_SELVENO_RECORD_CONTACT, SHEETNAME_SELVENO_RECORD_CONTACT_ONE, SHEETNAME_SELVENO_RECORD_CONTACT_TWO, SHEETNAME_SELVENO_RECORD_CONTACT_THREE, SHEETNAME_SELVENO_RECORD_AFAL_CONTACT, SHEETNAME_SELVENO_RECORD_AFAL_CONTACT_ONE, SHEETNAME_SELVENO_RECORD_AFAL_CONTACT_TWO, SHEETNAME_SELVENO_RECORD_AFAL_CONTACT_THREE, SHEETNAME_SELVENO_RECORD_CONTACT_X });
                return list;
            }
        }
        /// <summary>
        /// Chooses the single template sheet to keep for this export. Dial and electric contact
        /// dial gauges each have their own set; other gauge types and unmatched cases defer to the
        /// base class.
        /// </summary>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            if (info != null && info.Record != null)
            {
                TestDataBase f = info.Record.AsFoundData;
                TestDataBase l = info.Record.AsLeftData;
                // The cycle count comes from the as-found profile when it exists, otherwise from
                // the as-left data, which must then be non-null with a Profile.
                int p = f != null && f.Profile != null ? f.Profile.Cycles : l.Profile.Cycles;
                if (info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE)
                {
                    // Certificates pick the certificate sheet for a passed record and the notice
                    // sheet for any other status.
                    if (info.ExportType.ID == SheetType.Certificate.ID)
                    {
                        if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE);
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE);
                    }
                    if (info.ExportType.ID == SheetType.Record.ID)
                    {

                        // As-found-and-as-left records have sheets for 1 to 3 cycles only; any
                        // other count falls out of the switch and reaches the base call at the
                        // end.
                        if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                        {
                            switch (p)
                            {
                                case 1:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_ONE);
                                case 2:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_TWO);
                                case 3:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_THREE);
                            }
                        }
                        else
                        {
                        // Single-data records send counts other than 1 to 3 to the X sheet, e.g. 5
                        // cycles gives SHEETNAME_SELVENO_RECORD_X.
                        switch (p)
                        {
                            case 1:
                                return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_ONE);
                            case 2:
                                return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_TWO);
                            case 3:
                                return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_THREE);
                            default:
                                return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_X);
                        }
                        }
                    }
                }
                else if (info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
                {
                    // Electric contact dial gauges mirror the dial branch, using the _CONTACT keys
                    // declared below.
                    if (info.ExportType.ID == SheetType.Certificate.ID)
                    {
                        if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE_CONTACT);
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE_CONTACT);
                    }
                    if (info.ExportType.ID == SheetType.Record.ID)
                    {
                        if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                        {
                            switch (p)
                            {
                                case 1:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_CONTACT_ONE);
                                case 2:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_CONTACT_TWO);
                                case 3:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_CONTACT_THREE);
                            }
                        }
                        else
                        {
                        switch (p)
                        {
                            case 1:
                                return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_CONTACT_ONE);
                            case 2:
                                return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_CONTACT_TWO);
                            case 3:
                                return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_CONTACT_THREE);
                            default:
                                return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_CONTACT_X);
                        }
                        }
                    }
                }
            }
            // Reached for a null info or record, other gauge types, other export types, or an
            // as-found-and-as-left record whose cycle count is not 1 to 3.
            return base.GetRemainingTemplateSheetNames(info);
        }
        /// <summary>
        /// Adds no rule of its own and returns what the base class decides.
        /// </summary>
        public override List<string> GetDeletingTemplateSheetNames(CertificateExcelInfo info)
        {
            return base.GetDeletingTemplateSheetNames(info);
        }
        /// <summary>
        /// GetRemainingTemplateSheetNames passes these keys through
        /// ConvertLanguageResourceToSheetName before returning them, while AllSheetNames adds the
        /// keys as they are.
        /// </summary>
        private const string SHEETNAME_SELVENO_CERTIFICATE_CONTACT = ("LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE_CONTACT");
        private const string SHEETNAME_SELVENO_NOTICE_CONTACT = ("LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_CONTACT");
        private const string SHEETNAME_SELVENO_CERTIFICATE_CONTACT_BLANK = ("LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE_CONTACT_BLANK");
        private const string SHEETNAME_SELVENO_NOTICE_CONTACT_BLANK = ("LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_CONTACT_BLANK");
        private const string SHEETNAME_SELVENO_RECORD_CONTACT = ("LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_CONTACT");
        private const string SHEETNAME_SELVENO_RECORD_CONTACT_ONE = ("LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_CONTACT_ONE");
        private const string SHEETNAME_SELVENO_RECORD_CONTACT_TWO = ("LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_CONTACT_TWO");
        private const string SHEETNAME_SELVENO_RECORD_CONTACT_THREE = ("LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_CONTACT_THREE");
        private const string SHEETNAME_SELVENO_RECORD_CONTACT_X = ("LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_CONTACT_X");
        private const string SHEETNAME_SELVENO_RECORD_AFAL_CONTACT = ("LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL_CONTACT");
        private const string SHEETNAME_SELVENO_RECORD_AFAL_CONTACT_ONE = ("LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL_CONTACT_ONE");
        private const string SHEETNAME_SELVENO_RECORD_AFAL_CONTACT_TWO = ("LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL_CONTACT_TWO");
        private const string SHEETNAME_SELVENO_RECORD_AFAL_CONTACT_THREE = ("LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL_CONTACT_THREE");
        #endregion
    }
}
