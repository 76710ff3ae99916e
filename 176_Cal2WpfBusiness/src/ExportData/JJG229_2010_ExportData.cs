/*
 * Builds the spreadsheet cell values for exporting a JJG229_2010 resistance-thermometer
 * calibration record. Each override returns a list of NPOIValue entries, each made from a sheet
 * name, a row, a column and a value. Most overrides start from the base class's list and append to
 * it. Values are read from TestData cast to JJG229_2010_TestData and from CalRecord.UUTInfo cast
 * to RTDInfo. GetData_TestDataInfo walks the set points and their round trips, and calls
 * GetData_TestDataSinglePointInfo once for the ascending half and once for the descending half. It
 * sets GroupBinding before each pair of calls because the helper reads that field.
 */
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.SpreadSheet;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain.Thermology;
using Selbera.ExpressionCal;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 标准铂电阻温度计电阻比的测试导出
    /// </summary>
    public class JJG229_2010_ExportData : TemperatureExportDataBase, ITelveria
    {
        /// <summary>
        /// Holds the group binding string of the round trip being exported. GetData_TestDataInfo
        /// assigns it before each pair of single-point calls, and GetData_TestDataSinglePointInfo
        /// passes it to GetRTDTypeExtendedInformation. After an export it still holds the value
        /// from the last round trip processed.
        /// </summary>
        private string _GroupBinding = "";
        public string GroupBinding { get { return _GroupBinding; } set { _GroupBinding = value; } }


        /// <summary>
        /// Extends the base UUT index cells with RTD fields in column 3 of the info sheet, at rows
        /// 13, 15, 17 and 19. When UUTInfo is not an RTDInfo, the base list is returned unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var data = base.GetInfo_UUTInfo_UUTIndexInfo();
            var uut = CalRecord.UUTInfo as RTDInfo;
            if (uut != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 13, 3, uut.Accuracy));

                data.Add(new NPOIValue(InfoSheetName, 15, 3, uut.SubUUTType));
                data.Add(new NPOIValue(InfoSheetName, 17, 3, uut.ComponentType));
                data.Add(new NPOIValue(InfoSheetName, 19, 3, uut.WireType));

                // The lead resistance goes to row 21 only for the Wire2 and Wire2To4 wire types,
                // so other wire types leave that cell empty. The value is rounded to
                // TestData.UUTDecimalDigits before it is written.
                if (uut.WireType == RTDWireType.Wire2 || uut.WireType == RTDWireType.Wire2To4)
                    data.Add(new NPOIValue(InfoSheetName, 21, 3, CalculatorWithDigitsRound.RoundDouble(uut.LeadResistanceValue, TestData.UUTDecimalDigits)));
            }
            return data;
        }

        /// <summary>
        /// Builds a new list instead of extending the base list, so this section holds only the six
        /// cells below, in column 15 at rows 3 to 15 in steps of two. TestData and its Profile are
        /// cast without a null check, so this expects JJG229_2010_TestData with a
        /// TemperatureCalibrationProfile.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            var data = new List<NPOIValue>();
            var tD = TestData as JJG229_2010_TestData;
            data.Add(new NPOIValue(InfoSheetName, 3, 15, tD.SetPointUnitString));
            data.Add(new NPOIValue(InfoSheetName, 7, 15, tD.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            data.Add(new NPOIValue(InfoSheetName, 9, 15, (tD.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            data.Add(new NPOIValue(InfoSheetName, 11, 15, tD.TestItemOfIndicator.CalibrationItemProfile.Groups));
            data.Add(new NPOIValue(InfoSheetName, 13, 15, tD.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            // Exports the number of set point entries actually present, not a configured count.
            data.Add(new NPOIValue(InfoSheetName, 15, 15, tD.TestItemOfIndicator.SetPointDatas.Count));
            return data;
        }

        /// <summary>
        /// Appends two blocks in column 39 to the base result list. Measured values and tolerances
        /// start at row 21 with two-row spacing. Per-item setting texts start at row 7, and their
        /// notes go one column to the right, in column 40. Nothing is appended when TestData is not
        /// JJG229_2010_TestData.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var data = base.GetInfo_CalibrationResultInfo();
            var tD = TestData as JJG229_2010_TestData;
            if (tD != null)
            {
                var row = 21;
                var column = 39;
                // A NaN insulation value is written as an empty string; otherwise its ToString()
                // text is written. The _High item's Value is passed through without that check.
                data.Add(new NPOIValue(InfoSheetName, row, column, double.IsNaN(tD.TestItemOfInsulationResistance.Value) ? "" : tD.TestItemOfInsulationResistance.Value.ToString()));
                data.Add(new NPOIValue(InfoSheetName, row + 2, column, tD.TestItemOfInsulationResistance_High.Value));
                data.Add(new NPOIValue(InfoSheetName, row + 4, column, tD.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, row + 6, column, tD.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                // The five TCR cells, rows 29 to 37, are written only when the delta-TCR item is
                // checked. The item's setting text below is written in every case, at row 32,
                // which falls between TCR rows 31 and 33.
                if (tD.TestItemOfIndicator.TestItemOfDeltaTCR.IsCheck)
                {
                    data.Add(new NPOIValue(InfoSheetName, row + 8, column, tD.TestItemOfIndicator.TestItemOfDeltaTCR.NominalTCRStr));
                    data.Add(new NPOIValue(InfoSheetName, row + 10, column, tD.TestItemOfIndicator.TestItemOfDeltaTCR.TCRStr));
                    data.Add(new NPOIValue(InfoSheetName, row + 12, column, tD.TestItemOfIndicator.TestItemOfDeltaTCR.DeltaTCRStr));
                    data.Add(new NPOIValue(InfoSheetName, row + 14, column, tD.TestItemOfIndicator.TestItemOfDeltaTCR.UpToleranceOfDeltaTCRStr));
                    data.Add(new NPOIValue(InfoSheetName, row + 16, column, tD.TestItemOfIndicator.TestItemOfDeltaTCR.DownToleranceOfDeltaTCRStr));
                }
                //这行如果显示结论，则重复显示DT，因此调整格式。
                data.Add(new NPOIValue(InfoSheetName, row + 10 + 1, column, GetCalItemSettingTxt(tD.TestItemOfIndicator.TestItemOfDeltaTCR)));


                // Hysteresis error and its tolerance go to rows 39 and 41. Data difference and its
                // tolerance follow at rows 43 and 45.
                data.Add(new NPOIValue(InfoSheetName, row + 18, column, tD.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, row + 20, column, tD.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));

                data.Add(new NPOIValue(InfoSheetName, row + 22, column, tD.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, row + 24, column, tD.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));

                // Resets row to 7 for the settings block. Seven items get setting text in column
                // 39 at rows 7 to 19, in steps of two, in the order listed. Their notes follow in
                // column 40 on the same rows.
                row = 7;
                data.Add(new NPOIValue(InfoSheetName, row, column, GetCalItemSettingTxt(tD.TestItemOfAppearanceCheck)));
                data.Add(new NPOIValue(InfoSheetName, row + 2, column, GetCalItemSettingTxt(tD.TestItemOfIndicator.TestItemOfReadingError)));
                data.Add(new NPOIValue(InfoSheetName, row + 4, column, GetCalItemSettingTxt(tD.TestItemOfIndicator.TestItemOfHysteresisError)));
                data.Add(new NPOIValue(InfoSheetName, row + 6, column, GetCalItemSettingTxt(tD.TestItemOfIndicator.TestItemOfDataDifference)));

                data.Add(new NPOIValue(InfoSheetName, row + 8, column, GetCalItemSettingTxt(tD.TestItemOfInsulationResistance)));
                data.Add(new NPOIValue(InfoSheetName, row + 10, column, GetCalItemSettingTxt(tD.TestItemOfInsulationResistance_High)));
                data.Add(new NPOIValue(InfoSheetName, row + 12, column, GetCalItemSettingTxt(tD.TestItemOfStability)));

                data.Add(new NPOIValue(InfoSheetName, row, column + 1, tD.TestItemOfAppearanceCheck.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 2, column + 1, tD.TestItemOfIndicator.TestItemOfReadingError.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 4, column + 1, tD.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 6, column + 1, tD.TestItemOfIndicator.TestItemOfDataDifference.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 8, column + 1, tD.TestItemOfInsulationResistance.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 10, column + 1, tD.TestItemOfInsulationResistance_High.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 12, column + 1, tD.TestItemOfStability.Note));
            }
            return data;
        }

        /// <summary>
        /// Appends one row per set point from row 3: the binding set point in column 43 and the
        /// rounded e value in column 44. For example, the third set point (i = 2) lands on row 5.
        /// The loop stops at the first entry that is not RTDSetPointDataFinalResult, so entries
        /// after it are not exported.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            var data = base.GetInfo_CalibrationResultData();
            var tD = TestData as JJG229_2010_TestData;
            if (tD == null) return data;
            int row = 3, column = 43;
            for (int i = 0; i < tD.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                var SPVOfRef = tD.TestItemOfIndicator.SetPointDatas[i] as RTDSetPointDataFinalResult;
                if (SPVOfRef == null)
                {
                    break;
                }
                data.Add(new NPOIValue(InfoSheetName, row + i, column, SPVOfRef.CalibrationPoint.BindingSetPoint));
                // Only the first round trip's ascending e is exported here. It is skipped when
                // there is no round trip or its ascending data is not RTDSetPointData.
                var roundTripSetPointData = SPVOfRef.RoundTripSetPointData.FirstOrDefault();
                var roundTripSetPointDataAsc = roundTripSetPointData?.AscSetPointData as RTDSetPointData;
                if (roundTripSetPointDataAsc != null)
                    data.Add(new NPOIValue(InfoSheetName, row + i, column + 1, DecimalDigitsRound.Round(roundTripSetPointDataAsc.e, TestData.UUTDecimalDigits)));

            }

            // These four cells in column 46, at rows 3, 5, 7 and 9, are written once, whatever the
            // number of set points.
            data.Add(new NPOIValue(InfoSheetName, 3, 46, tD.R0String));
            data.Add(new NPOIValue(InfoSheetName, 5, 46, tD.ParameterAString));
            data.Add(new NPOIValue(InfoSheetName, 7, 46, tD.ParameterBString));
            data.Add(new NPOIValue(InfoSheetName, 9, 46, tD.ParameterCString));


            return data;
        }

        /// <summary>
        /// Per-sheet version of the result summary, with one-row spacing from row 2 in column 2.
        /// Setting texts go to column 6 at rows 2 to 8. Unlike GetInfo_CalibrationResultInfo, no
        /// setting text is written for the delta-TCR item here.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var data = base.GetData_TestItemInfo(testDataBase, sheetName);

            var tD = testDataBase as JJG229_2010_TestData;
            if (tD != null)
            {
                var row = 2;
                var column = 2;
                data.Add(new NPOIValue(sheetName, row, column, double.IsNaN(tD.TestItemOfInsulationResistance.Value) ? "" : tD.TestItemOfInsulationResistance.Value.ToString()));
                data.Add(new NPOIValue(sheetName, row + 1, column, tD.TestItemOfInsulationResistance_High.Value));
                data.Add(new NPOIValue(sheetName, row + 2, column, tD.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                data.Add(new NPOIValue(sheetName, row + 3, column, tD.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));

                // TCR cells at rows 6 to 10 are filled only when the delta-TCR item is checked;
                // otherwise those rows stay blank.
                if (tD.TestItemOfIndicator.TestItemOfDeltaTCR.IsCheck)
                {
                    data.Add(new NPOIValue(sheetName, row + 4, column, tD.TestItemOfIndicator.TestItemOfDeltaTCR.NominalTCRStr));
                    data.Add(new NPOIValue(sheetName, row + 5, column, tD.TestItemOfIndicator.TestItemOfDeltaTCR.TCRStr));
                    data.Add(new NPOIValue(sheetName, row + 6, column, tD.TestItemOfIndicator.TestItemOfDeltaTCR.DeltaTCRStr));
                    data.Add(new NPOIValue(sheetName, row + 7, column, tD.TestItemOfIndicator.TestItemOfDeltaTCR.UpToleranceOfDeltaTCRStr));
                    data.Add(new NPOIValue(sheetName, row + 8, column, tD.TestItemOfIndicator.TestItemOfDeltaTCR.DownToleranceOfDeltaTCRStr));
                }


                data.Add(new NPOIValue(sheetName, row + 9, column, tD.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                data.Add(new NPOIValue(sheetName, row + 10, column, tD.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                data.Add(new NPOIValue(sheetName, row + 11, column, tD.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                data.Add(new NPOIValue(sheetName, row + 12, column, tD.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                // The scientific-notation TCR string goes to row 20 whether or not the delta-TCR
                // item is checked.
                data.Add(new NPOIValue(sheetName, row + 18, column, tD.TestItemOfIndicator.TestItemOfDeltaTCR.TCRStr_ScientificNotation));


                column = 6;
                data.Add(new NPOIValue(sheetName, row, column, GetCalItemSettingTxt(tD.TestItemOfAppearanceCheck)));
                data.Add(new NPOIValue(sheetName, row + 1, column, GetCalItemSettingTxt(tD.TestItemOfIndicator.TestItemOfReadingError)));
                data.Add(new NPOIValue(sheetName, row + 2, column, GetCalItemSettingTxt(tD.TestItemOfIndicator.TestItemOfHysteresisError)));

                data.Add(new NPOIValue(sheetName, row + 3, column, GetCalItemSettingTxt(tD.TestItemOfIndicator.TestItemOfDataDifference)));
                data.Add(new NPOIValue(sheetName, row + 4, column, GetCalItemSettingTxt(tD.TestItemOfInsulationResistance)));
                data.Add(new NPOIValue(sheetName, row + 5, column, GetCalItemSettingTxt(tD.TestItemOfInsulationResistance_High)));
                data.Add(new NPOIValue(sheetName, row + 6, column, GetCalItemSettingTxt(tD.TestItemOfStability)));
            }


            return data;
        }

        /// <summary>
        /// Fills the test-data sheet. Each set point gets a summary column block and one detail
        /// block per round trip. Alongside that, index tracks the set point with the largest
        /// uncertainty value for the summary rows 15 and 16. tIndex counts set points that are
        /// neither 0 °C nor 100 °C, so that only the first of them fills row 19. The loop stops at
        /// the first entry that is not RTDSetPointDataFinalResult.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var data = base.GetData_TestDataInfo(testDataBase, sheetName);

            var tD = testDataBase as JJG229_2010_TestData;
            if (tD == null) return data;
            int index = -1, tIndex = -1;
            for (var TDIndex = 0; TDIndex < tD.TestItemOfIndicator.SetPointDatas.Count; TDIndex++)
            {
                var SPVOfRef = tD.TestItemOfIndicator.SetPointDatas[TDIndex] as RTDSetPointDataFinalResult;
                if (SPVOfRef == null)
                {
                    break;
                }

                // Each set point takes eight columns: TDIndex 0 starts at column 5, 1 at column
                // 13, 2 at column 21. Those eight columns hold the four-column ascending and
                // descending blocks written further down. The unit cell at row 26, column 7 is
                // written only for the first set point.
                int row = 31, column = 5 + 8 * TDIndex;
                if (TDIndex == 0) data.Add(new NPOIValue(sheetName, row - 5, 7, SPVOfRef.TemperatureSetPoint.Unit));

                // A set point equal to 0 °C fills row 17, one equal to 100 °C fills row 18, and
                // the first other set point fills row 19. Because of the else-if chain, ++tIndex
                // runs only for points matching neither value. For set points 0, 50, 100 and 150
                // °C: 50 makes tIndex 0 and fills row 19, while 150 makes tIndex 1 and is skipped.
                if (SPVOfRef.TemperatureSetPoint == new Temperature(0, TemperatureUnit.C))
                {
                    data.Add(new NPOIValue(sheetName, 17, 2, SPVOfRef.AverageString));
                    data.Add(new NPOIValue(sheetName, 17, 3, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
                }
                else if (SPVOfRef.TemperatureSetPoint == new Temperature(100, TemperatureUnit.C))
                {
                    data.Add(new NPOIValue(sheetName, 18, 2, SPVOfRef.AverageString));
                    data.Add(new NPOIValue(sheetName, 18, 3, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
                }
                else if (++tIndex == 0)
                {
                    data.Add(new NPOIValue(sheetName, 19, 2, SPVOfRef.AverageString));
                    data.Add(new NPOIValue(sheetName, 19, 3, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
                }


                // Summary cells for this set point: the set point at row 28, values and tolerances
                // at rows 31 to 37, and the conclusion at row 41.
                data.Add(new NPOIValue(sheetName, row - 3, column, SPVOfRef.CalibrationPoint.BindingSetPoint));
                data.Add(new NPOIValue(sheetName, row, column, SPVOfRef.AverageString));
                data.Add(new NPOIValue(sheetName, row + 1, column, SPVOfRef.ToleranceOfDifference.BindingString));
                data.Add(new NPOIValue(sheetName, row + 2, column, SPVOfRef.DifferenceString));
                data.Add(new NPOIValue(sheetName, row + 3, column, SPVOfRef.ToleranceOfMaxReadingError.BindingString));
                data.Add(new NPOIValue(sheetName, row + 4, column, SPVOfRef.MaxReadingErrorStr));
                data.Add(new NPOIValue(sheetName, row + 5, column, SPVOfRef.ToleranceOfHysteresisError.BindingString));
                data.Add(new NPOIValue(sheetName, row + 6, column, SPVOfRef.HysteresisErrorStr));
                // A null Passed counts as UnPass; only an explicit true gives Pass.
                var pass = SPVOfRef.Passed.HasValue && SPVOfRef.Passed.Value ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                data.Add(new NPOIValue(sheetName, row + 10, column, GetCalItemSettingTxt(pass, "Conclusion", true)));

                // Uncertainty rows 38 to 40 are filled only when Uncertainty is present. Row 40
                // gets one combined text: "U=", the value, the unit, " , k=", then K.
                if (SPVOfRef.Uncertainty != null)
                {
                    data.Add(new NPOIValue(sheetName, row + 7, column, SPVOfRef.UncertaintyString));
                    data.Add(new NPOIValue(sheetName, row + 7, column + 1, SPVOfRef.Uncertainty.Uncertainty.Unit));
                    data.Add(new NPOIValue(sheetName, row + 8, column, SPVOfRef.Uncertainty.K));
                    data.Add(new NPOIValue(sheetName, row + 9, column, "U=" + SPVOfRef.UncertaintyString + SPVOfRef.Uncertainty.Uncertainty.Unit.ToString() + " , k=" + SPVOfRef.Uncertainty.K));
                    // Keeps the index of the largest Uncertainty.Value. Index is set only at set
                    // points whose Uncertainty is non-null, so the lookup at SetPointDatas[index]
                    // always meets a non-null Uncertainty. The strict < keeps the earlier point on
                    // ties: values 0.02, 0.05, 0.05 give index 1.
                    if (index == -1)
                    {
                        index = TDIndex;
                    }
                    else if (tD.TestItemOfIndicator.SetPointDatas[index].Uncertainty.Uncertainty.Value < SPVOfRef.Uncertainty.Uncertainty.Value)
                    {
                        index = TDIndex;
                    }
                }

                // Unit cells go one column to the right of the values, column 6 for the first set
                // point, on rows 31 to 37.
                column = column + 1;
                data.Add(new NPOIValue(sheetName, row, column, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
                data.Add(new NPOIValue(sheetName, row + 1, column, SPVOfRef.MaxDifferenceUnitStr));
                data.Add(new NPOIValue(sheetName, row + 2, column, SPVOfRef.MaxDifferenceUnitStr));
                data.Add(new NPOIValue(sheetName, row + 3, column, SPVOfRef.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, row + 4, column, SPVOfRef.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, row + 5, column, SPVOfRef.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, row + 6, column, SPVOfRef.TemperatureSetPoint.Unit));

                // One detail block per round trip. The loop stops at the first entry that is not
                // RTDRoundTripSetPointData.
                for (var i = 0; i < SPVOfRef.RoundTripSetPointData.Count; i++)
                {
                    var roundTripSetPointDataOfRef = SPVOfRef.RoundTripSetPointData[i] as RTDRoundTripSetPointData;
                    if (roundTripSetPointDataOfRef == null)
                    {
                        break;
                    }
                    // Must be assigned before the two helper calls below, since the helper reads
                    // the field rather than taking a parameter.
                    GroupBinding = roundTripSetPointDataOfRef.GroupBindingString;
                    // Round trips are 110 rows apart: i = 0 starts at row 62 and i = 1 at row 172.
                    // The helper writes from startRow+1 down to startRow+94 (156 for the first
                    // block). The headers here sit at row1-8 and row1-6, so the second block's
                    // header at 164 stays clear of the first.
                    int row1 = 62 + 110 * i, column1 = 5 + 8 * TDIndex;
                    if (TDIndex == 0) data.Add(new NPOIValue(sheetName, row1 - 8, 7, roundTripSetPointDataOfRef.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, row1 - 6, column1, roundTripSetPointDataOfRef.CalibrationPoint.BindingSetPoint));
                    // The ascending half takes columns column1 to column1+3, and the descending
                    // half takes column1+4 to column1+7. Together they fill the eight-column
                    // stride.
                    GetData_TestDataSinglePointInfo(data, roundTripSetPointDataOfRef.AscSetPointData, sheetName, row1, column1);
                    GetData_TestDataSinglePointInfo(data, roundTripSetPointDataOfRef.DescSetPointData, sheetName, row1, column1 + 4);
                    // Moves to the helper's second section, 47 rows down. The helper leaves
                    // offsets 16, 18 and 19 of that section empty, and these rows fill them in the
                    // ascending half's columns only. For i = 0 that gives rows 125, 127 and 128.
                    row1 = row1 + 47;
                    data.Add(new NPOIValue(sheetName, 16 + row1, column1, roundTripSetPointDataOfRef.MaxReadingErrorStr));
                    data.Add(new NPOIValue(sheetName, 16 + row1, column1 + 2, roundTripSetPointDataOfRef.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, 18 + row1, column1, roundTripSetPointDataOfRef.ToleranceOfHysteresisError.BindingString));
                    data.Add(new NPOIValue(sheetName, 18 + row1, column1 + 2, roundTripSetPointDataOfRef.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, 19 + row1, column1, roundTripSetPointDataOfRef.HysteresisErrorStr));
                    data.Add(new NPOIValue(sheetName, 19 + row1, column1 + 2, roundTripSetPointDataOfRef.TemperatureSetPoint.Unit));
                }

            }
            // Summary uncertainty cells at rows 15 and 16 come from the set point with the largest
            // uncertainty. They are not written when no set point had one.
            if (index != -1)
            {
                data.Add(new NPOIValue(sheetName, 15, 2, tD.TestItemOfIndicator.SetPointDatas[index].UncertaintyString));
                data.Add(new NPOIValue(sheetName, 15, 3, tD.TestItemOfIndicator.SetPointDatas[index].Uncertainty.Uncertainty.Unit));
                data.Add(new NPOIValue(sheetName, 16, 2, tD.TestItemOfIndicator.SetPointDatas[index].Uncertainty.K));
            }

            return data;
        }

        /// <summary>
        /// Appends one direction of a round trip to the given list and returns that same list. The
        /// first section holds readings: UUT rows from startRow+1 with averages at +21, and
        /// reference rows from +25 with averages at +45. A second section starting 47 rows down
        /// holds derived values and reference device details. A null or non-RTDSetPointData input
        /// adds nothing.
        /// </summary>
        protected List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> GetData_TestDataSinglePointInfo(List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            var spv = sPBase as RTDSetPointData;
            if (spv == null) return data;
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow, startColumn, (this.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow, startColumn + 1, spv.TemperatureSetPoint.Unit));
            // Rows are driven by UUTData.Count, and the same index reads UUTTemperatureData, Ra
            // and Rb, so those lists need at least as many entries. Up to 20 readings (offsets +1
            // to +20) fit above the average row at +21.
            for (int i = 0; i < spv.UUTData.Count; i++)
            {
                data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 1 + i, startColumn, spv.UUTData[i].BindingString));
                data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 1 + i, startColumn + 1, spv.UUTTemperatureData[i].BindingString));
                data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 1 + i, startColumn + 2, spv.Ra[i].BindingString));
                data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 1 + i, startColumn + 3, spv.Rb[i].BindingString));
            }
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 21, startColumn, spv.UUTAverageString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 21, startColumn + 1, spv.UUTTemperatureAverageString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 21, startColumn + 2, spv.RaAverageString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 21, startColumn + 3, spv.RbAverageString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 24, startColumn, spv.RefDataUnitString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 24, startColumn + 1, spv.TemperatureSetPoint.Unit));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 24, startColumn + 2, spv.Reference?.ElectricUnitString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 24, startColumn + 3, spv.TemperatureSetPoint.Unit));

            // Reference readings start at +25 and are indexed by RefData.Count, so the other three
            // reference lists need at least as many entries. Twenty readings reach +44, just above
            // the averages at +45.
            for (int i = 0; i < spv.RefData.Count; i++)
            {
                data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 25 + i, startColumn, spv.RefData[i].BindingString));
                data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 25 + i, startColumn + 1, spv.RefTemperatureData[i].BindingString));
                data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 25 + i, startColumn + 2, spv.RefElectricityData[i].BindingString));
                data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 25 + i, startColumn + 3, spv.CoolEndRefTemperatureData[i].BindingString));
            }
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 45, startColumn, spv.RefAverageString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 45, startColumn + 1, spv.RefTemperatureAverageString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 45, startColumn + 2, spv.RefElectricityAverageString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 45, startColumn + 3, spv.CoolEndRefTemperatureString));
            // Later offsets are relative to this new startRow. For a block starting at row 62,
            // this section begins at row 109.
            startRow = startRow + 47;
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow, startColumn, spv.NominalUUTEValueString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow, startColumn + 2, (spv.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 1, startColumn, spv.NominalUUTDCString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 1, startColumn + 2, (spv.TestData as TemperatureTestData).DUTOutputSingalUnitString + "/" + spv.TemperatureSetPoint.Unit.ToString()));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 2, startColumn, spv.Reference?.DeviceName));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 3, startColumn, spv.NominalRefEValueString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 3, startColumn + 2, spv.NominalRefEValueUnitString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 4, startColumn, spv.RefDCValueString));
            // Writes the per-degree unit, NominalRefEValueUnitString, a slash and the set point's
            // temperature unit, only when NominalRefEValueString is non-empty; otherwise it writes
            // an empty string.
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 4, startColumn + 2, string.IsNullOrEmpty(spv.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", spv.NominalRefEValueUnitString, spv.TemperatureSetPoint.Unit)));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 5, startColumn, spv.Reference?.TempSensorGraduation));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 6, startColumn, spv.Reference?.TempGrade));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 7, startColumn, spv.Reference?.DeviceNo));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 8, startColumn, spv.Reference?.CertNo));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 9, startColumn, spv.Reference?.DueDate));
            // EReference number and name are written only when an EReference exists. The later
            // EReference cells use ?. and pass null when it is absent.
            if (spv.EReference != null)
            {
                data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 10, startColumn, spv.EReference.DeviceNo));
                data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 10, startColumn + 2, spv.EReference.DeviceName));
            }
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 11, startColumn, spv.RealTemperatureString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 11, startColumn + 2, spv.TemperatureSetPoint.Unit));

            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 12, startColumn, spv.RealTemperatureDeviationString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 12, startColumn + 1, spv.RealTemperatureCorrectionValueString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 12, startColumn + 2, spv.TemperatureSetPoint.Unit));

            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 13, startColumn, spv.eString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 13, startColumn + 1, spv.tString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 13, startColumn + 2, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 14, startColumn, spv.ToleranceValue.BindingString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 14, startColumn + 2, spv.TemperatureSetPoint.Unit));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 15, startColumn, spv.DeltaString_t));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 15, startColumn + 1, spv.CorrectedString_t));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 15, startColumn + 2, spv.TemperatureSetPoint.Unit));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 17, startColumn, spv.eTDeviationString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 17, startColumn + 2, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
            // Uses RefCorrectionValue when the reference type is TemperatureGauge, and
            // ERefCorrectionValueString otherwise.
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 20, startColumn, spv.ReferenceType == TSetPointReferenceType.TemperatureGauge ? spv.RefCorrectionValue.ToString() : spv.ERefCorrectionValueString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 20, startColumn + 2, spv.RefDataUnitString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 21, startColumn, spv.EUUTCorrectionValueString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 21, startColumn + 2, (spv.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            // The same RTDInfo feeds the extended-information text below and the three-wire check
            // further down.
            var uutInfo = CalRecord.UUTInfo as RTDInfo;

            var tdt = GetRTDTypeExtendedInformation(spv,  GroupBinding,  uutInfo);

            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 22, startColumn, tdt));
            // Rtp is written only when the reference's sensor indicator is an
            // SPRTTechnicalIndicator. ActualRtp additionally requires a non-null, non-empty value.
            var technicalIndicator = spv.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as SPRTTechnicalIndicator;
            if (technicalIndicator != null)
            {
                data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 23, startColumn, technicalIndicator.Rtp));
                data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 23, startColumn + 2, spv.Reference.ElectricUnitString));
                if (spv.ActualRtp != null && !spv.ActualRtp.IsEmpty())
                {
                    data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 24, startColumn, spv.ActualRtp.Value.ToString()));
                    data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 24, startColumn + 2, spv.Reference.ElectricUnitString));
                }
            }
            // The separate e strings for Ra and Rb are written only for three-wire UUTs.
            if (uutInfo.WireType == RTDWireType.Wire3)
            {
                data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 25, startColumn, spv.eString_Ra));
                data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 25, startColumn + 1, spv.eString_Rb));
                data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 25, startColumn + 2, (spv.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            }
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 26, startColumn, spv.eTDeviationString_REF));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 26, startColumn + 2, spv.Reference?.ElectricUnitString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 27, startColumn, spv.ToleranceEValue.BindingString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 27, startColumn + 2, (spv.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 28, startColumn, spv.DeltaString_e));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 28, startColumn + 2, (spv.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 29, startColumn, spv.Reference?.LabDeviceNo));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 30, startColumn, spv.Reference?.Model));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 31, startColumn, spv.Reference?.CalDate));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 32, startColumn, spv.Reference?.Reserve2));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 33, startColumn, spv.Reference?.Manufacturer));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 34, startColumn, spv.Reference?.ManufactureDate));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 35, startColumn, spv.Reference?.Multimeter_Accuracy));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 36, startColumn, spv.Reference?.Multimeter_Range));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 37, startColumn, spv.EReference?.LabDeviceNo));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 38, startColumn, spv.EReference?.Model));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 39, startColumn, spv.EReference?.CertNo));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 40, startColumn, spv.EReference?.CalDate));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 41, startColumn, spv.EReference?.DueDate));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 42, startColumn, spv.EReference?.Reserve2));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 43, startColumn, spv.EReference?.Manufacturer));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 44, startColumn, spv.EReference?.ManufactureDate));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 45, startColumn, spv.EReference?.Multimeter_Accuracy));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 46, startColumn, spv.EReference?.Multimeter_Range));
            // Start and finish dates and elapsed time use ?.ToString(), so a missing value passes
            // null to the cell.
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 47, startColumn, spv.StartTestDate?.ToString()));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 47, startColumn + 1, spv.FinishTestDate?.ToString()));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 47, startColumn + 2, spv.TestElapsedTime?.ToString()));

            return data;
        }

        /// <summary>
        /// Returns "0.000" when the value is null or empty; otherwise it returns the value
        /// unchanged.
        /// </summary>
        private string ReturnZero(string value)
        {
            if (value == null || value == "")
            {
                return "0.000";
            }
            return value;
        }

        /// <summary>
        /// 获取封面上显示的校准结果内容，如果是校准前、校准后，则isAsLeft为true
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            // Appends cover-page results for the as-found or as-left test data picked by
            // GetTestData. Indication error and repeatability are always added. Hysteresis error
            // is added only when the test data is round-trip. Nothing is appended when that data
            // is not JJG229_2010_TestData.
            var data = base.GetCoverResultInfo(isAsLeft);
            var tD = GetTestData(isAsLeft) as JJG229_2010_TestData;//判断对“校准前”或“校准后”
            if (tD != null)
            {
                data.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, GetStrValue(tD.TestItemOfIndicator.TestItemOfReadingError.ErrorStr, tD), isAsLeft));
                if (tD.IsRoundTrip)
                {
                    data.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, GetStrValue(tD.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr, tD), isAsLeft));
                }
                data.AddRange(GetCoverParamResult(CoverResultItem.REPEATABILITY_ERROR, GetStrValue(tD.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr, tD), isAsLeft));
            }
            return data;
        }

        /// <summary>
        /// An empty or null value returns "". Otherwise it appends the temperature unit of the
        /// first set point, if that point is RTDSetPointDataFinalResult. With no set points, or a
        /// different first type, the value is returned without a unit.
        /// </summary>
        private string GetStrValue(string value, JJG229_2010_TestData testData)
        {
            if (string.IsNullOrEmpty(value)) return "";
            var data = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault() as RTDSetPointDataFinalResult;
            if (data != null)
            {
                return value + data.TemperatureSetPoint.Unit.ToString();
            }
            return value;
        }

    }
}
