/*
 * Builds the cell values for an RTD temperature-calibration spreadsheet export, each an NPOIValue
 * that holds a sheet name, a row, a column and the content. Most overrides start from the list the
 * base class returns and append RTD cells at fixed coordinates: UUT details, configuration, result
 * summaries, per-point summaries and per-direction raw readings. GetData_TestDataInfo walks the
 * set points and their round trips. For each round trip it stores the group string in
 * GroupBinding, then calls GetData_TestDataSinglePointInfo for the ascending and descending data,
 * which reads GroupBinding back. GroupBinding must therefore be set before each of those calls.
 * Most methods add nothing when the test data or UUT info is not of the expected RTD type.
 */
using Cal2.SpreadSheet.CertificateTemplate;
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.Util;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Holds one piece of mutable state, GroupBinding, which GetData_TestDataInfo and
    /// GetData_TestDataSinglePointInfo share. The other members only build and return lists of cell
    /// values.
    /// </summary>
    public class GBT30121_2013_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// Starts empty, so a GetData_TestDataSinglePointInfo call made before any round trip has
        /// been visited embeds an empty group field in its composed string.
        /// </summary>
        private string _GroupBinding = "";
        /// <summary>
        /// Written in the round-trip loop of GetData_TestDataInfo and read when
        /// GetData_TestDataSinglePointInfo composes its delimited string. After an export it holds
        /// the group string of the last round trip visited.
        /// </summary>
        public string GroupBinding
        {
            get { return _GroupBinding; }
            set { _GroupBinding = value; }
        }
        /// <summary>
        /// Extends the base UUT cells with RTD fields in column 3 of the info sheet, on every
        /// second row from 13 to 19. When the record's UUT info is not an RTDInfo, the cast below
        /// gives null and the base list is returned unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> values = base.GetInfo_UUTInfo_UUTIndexInfo();
            var uut = (CalRecord.UUTInfo as RTDInfo);
            if (uut != null)
            {
                values.Add(new NPOIValue(InfoSheetName, 13, 3, uut.Accuracy));
                values.Add(new NPOIValue(InfoSheetName, 15, 3, uut.SubUUTType));
                values.Add(new NPOIValue(InfoSheetName, 17, 3, uut.ComponentType));
                values.Add(new NPOIValue(InfoSheetName, 19, 3, uut.WireType));
                // Lead resistance (row 21) is added only for the 2-wire and 2-to-4-wire types,
                // rounded to the test data's UUT decimal digits. Other wire types get no value for
                // that cell.
                if (uut.WireType==RTDWireType.Wire2 || uut.WireType == RTDWireType.Wire2To4)
                    values.Add(new NPOIValue(InfoSheetName, 21, 3, CalculatorWithDigitsRound.RoundDouble(uut.LeadResistanceValue,TestData.UUTDecimalDigits)));
            }
            return values;
        }

        /// <summary>
        /// Builds a new list instead of extending the base one, so the result holds only these six
        /// cells. The test data and profile are cast and used without a null check, so this
        /// override expects GBT30121_2013_TeatData with a TemperatureCalibrationProfile.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> values = new List<NPOIValue>();
            var testData = (this.TestData as GBT30121_2013_TeatData);
            // Column 15, every second row from 3 to 15: unit, cycles, point division method name,
            // groups, down-trip groups and the number of set points.
            values.Add(new NPOIValue(InfoSheetName, 3, 15, testData.SetPointUnitString));
            values.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            values.Add(new NPOIValue(InfoSheetName, 9, 15, (testData.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            values.Add(new NPOIValue(InfoSheetName, 11, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Groups));
            values.Add(new NPOIValue(InfoSheetName, 13, 15, testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            values.Add(new NPOIValue(InfoSheetName, 15, 15, testData.TestItemOfIndicator.SetPointDatas.Count));
            return values;
        }
        /// <summary>
        /// Appends the result summary to columns 39 and 40 of the info sheet. Column 39 holds two
        /// regions: measured values and tolerances from row 21, and per-item setting texts on rows
        /// 7 to 19. Notes sit beside the setting texts in column 40.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> values = base.GetInfo_CalibrationResultInfo();
            var resultInfo=this.TestData as GBT30121_2013_TeatData;
            if (resultInfo != null)
            {
                int startRow = 21;
                int startColumn = 39;

                // A NaN insulation resistance becomes an empty cell instead of the text NaN. The
                // _High value on the next line is passed through as is.
                values.Add(new NPOIValue(InfoSheetName, startRow, startColumn, double.IsNaN(resultInfo.TestItemOfInsulationResistance.Value) ? "" : resultInfo.TestItemOfInsulationResistance.Value.ToString()));
                values.Add(new NPOIValue(InfoSheetName, startRow + 2, startColumn, resultInfo.TestItemOfInsulationResistance_High.Value));
                values.Add(new NPOIValue(InfoSheetName, startRow + 4, startColumn, resultInfo.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                values.Add(new NPOIValue(InfoSheetName, startRow + 6, startColumn, resultInfo.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));


                // The five delta TCR cells (rows 29, 31, 33, 35 and 37) get values only when that
                // item is checked.
                if (resultInfo.TestItemOfIndicator.TestItemOfDeltaTCR.IsCheck)
                {
                    values.Add(new NPOIValue(InfoSheetName, startRow + 8, startColumn, resultInfo.TestItemOfIndicator.TestItemOfDeltaTCR.NominalTCRStr));
                    values.Add(new NPOIValue(InfoSheetName, startRow + 10, startColumn, resultInfo.TestItemOfIndicator.TestItemOfDeltaTCR.TCRStr));
                    values.Add(new NPOIValue(InfoSheetName, startRow + 12, startColumn, resultInfo.TestItemOfIndicator.TestItemOfDeltaTCR.DeltaTCRStr));
                    values.Add(new NPOIValue(InfoSheetName, startRow + 14, startColumn, resultInfo.TestItemOfIndicator.TestItemOfDeltaTCR.UpToleranceOfDeltaTCRStr));
                    values.Add(new NPOIValue(InfoSheetName, startRow + 16, startColumn, resultInfo.TestItemOfIndicator.TestItemOfDeltaTCR.DownToleranceOfDeltaTCRStr));
                }

                // Written whether or not delta TCR is checked. 21 + 10 + 1 gives row 32, an even
                // row between the odd rows 31 and 33 used above, so it overwrites none of them.
                values.Add(new NPOIValue(InfoSheetName, startRow + 10 + 1, startColumn, GetCalItemSettingTxt(resultInfo.TestItemOfIndicator.TestItemOfDeltaTCR)));


                // Rows 39 and 41 hold hysteresis error; rows 43 and 45 hold data difference (21 +
                // 16 + 2, 4, 6, 8). This continues the odd-row pattern after delta TCR's last row,
                // 37.
                values.Add(new NPOIValue(InfoSheetName, startRow + 16 + 2, startColumn, resultInfo.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                values.Add(new NPOIValue(InfoSheetName, startRow + 16 + 4, startColumn, resultInfo.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));

                values.Add(new NPOIValue(InfoSheetName, startRow + 16 + 6, startColumn, resultInfo.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                values.Add(new NPOIValue(InfoSheetName, startRow + 16 + 8, startColumn, resultInfo.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));


                // Reuses startRow for the second region. startColumn stays 39, so the setting
                // texts land on rows 7, 9, … 19.
                startRow = 7;
                values.Add(new NPOIValue(InfoSheetName, startRow, startColumn, GetCalItemSettingTxt(resultInfo.TestItemOfAppearanceCheck)));
                values.Add(new NPOIValue(InfoSheetName, startRow + 2, startColumn, GetCalItemSettingTxt(resultInfo.TestItemOfIndicator.TestItemOfReadingError)));
                values.Add(new NPOIValue(InfoSheetName, startRow + 4, startColumn, GetCalItemSettingTxt(resultInfo.TestItemOfIndicator.TestItemOfHysteresisError)));
                values.Add(new NPOIValue(InfoSheetName, startRow + 6, startColumn, GetCalItemSettingTxt(resultInfo.TestItemOfIndicator.TestItemOfDataDifference)));
                values.Add(new NPOIValue(InfoSheetName, startRow + 8, startColumn, GetCalItemSettingTxt(resultInfo.TestItemOfInsulationResistance)));
                values.Add(new NPOIValue(InfoSheetName, startRow + 10, startColumn, GetCalItemSettingTxt(resultInfo.TestItemOfInsulationResistance_High)));
                values.Add(new NPOIValue(InfoSheetName, startRow + 12, startColumn, GetCalItemSettingTxt(resultInfo.TestItemOfStability)));


                // Notes follow the same item order and row offsets as the setting block above. An
                // item added to one block needs a matching line in the other at the same offset.
                values.Add(new NPOIValue(InfoSheetName, startRow, startColumn + 1, resultInfo.TestItemOfAppearanceCheck.Note));
                values.Add(new NPOIValue(InfoSheetName, startRow + 2, startColumn + 1, resultInfo.TestItemOfIndicator.TestItemOfReadingError.Note));
                values.Add(new NPOIValue(InfoSheetName, startRow + 4, startColumn + 1, resultInfo.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                values.Add(new NPOIValue(InfoSheetName, startRow + 6, startColumn + 1, resultInfo.TestItemOfIndicator.TestItemOfDataDifference.Note));
                values.Add(new NPOIValue(InfoSheetName, startRow + 8, startColumn + 1, resultInfo.TestItemOfInsulationResistance.Note));
                values.Add(new NPOIValue(InfoSheetName, startRow + 10, startColumn + 1, resultInfo.TestItemOfInsulationResistance_High.Note));
                values.Add(new NPOIValue(InfoSheetName, startRow + 12, startColumn + 1, resultInfo.TestItemOfStability.Note));
            }
            return values;
        }
        /// <summary>
        /// Lists the set points down column 43 from row 3, with each point's error value beside it
        /// in column 44. Then it writes the R0 and A, B, C parameter strings in column 46 on rows
        /// 3, 5, 7 and 9.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            // Returns the base cells unchanged when the test data is not GBT30121_2013_TeatData.
            List<NPOIValue> values = base.GetInfo_CalibrationResultData();
            var resultInfo = this.TestData as GBT30121_2013_TeatData;
            if (resultInfo == null)
                return values;

            int startRow = 3;
            int startColumn = 43;
            // Set point i goes to row 3 + i, so the fourth point lands on row 6. The loop stops at
            // the first entry that is not an RTDSetPointDataFinalResult, and no later point is
            // exported.
            for (int i = 0; i < resultInfo.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                var sd=resultInfo.TestItemOfIndicator.SetPointDatas[i] as RTDSetPointDataFinalResult;
                if (sd == null)
                    break;

                values.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn, sd.CalibrationPoint.BindingSetPoint));

                // Only the ascending half of the first round trip supplies the column 44 value,
                // rounded to the UUT decimal digits. Descending data and later round trips are not
                // read here.
                var ofRound = sd.RoundTripSetPointData.FirstOrDefault();
                var dutSp = ofRound.AscSetPointData as RTDSetPointData;
                values.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 1, DecimalDigitsRound.Round(dutSp.e, TestData.UUTDecimalDigits)));
            }

            // Column 46 is apart from the per-point columns 43 and 44, so these fixed rows never
            // collide with point rows, however many points there are.
            values.Add(new NPOIValue(InfoSheetName, 3, 46, resultInfo.R0String));
            values.Add(new NPOIValue(InfoSheetName, 5, 46, resultInfo.ParameterAString));
            values.Add(new NPOIValue(InfoSheetName, 7, 46, resultInfo.ParameterBString));
            values.Add(new NPOIValue(InfoSheetName, 9, 46, resultInfo.ParameterCString));

            return values;
        }

        /// <summary>
        /// Holds the same content as the info-sheet result summary, but packed into consecutive
        /// rows of the given sheet. Values start at row 2 in column 2, and setting texts start at
        /// row 2 in column 6.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(Cal2.DomainModel.Calibration.TestData.TestDataBase testDataBase, string sheetName)
        {
            var dataOut = base.GetData_TestItemInfo(testDataBase, sheetName);

            var testData = (testDataBase as GBT30121_2013_TeatData);
            if (testData != null)
            {
                int startRow = 2;
                int startColumn = 2;

                // A NaN value becomes an empty cell; the _High value is written as is.
                dataOut.Add(new NPOIValue(sheetName, startRow, startColumn, double.IsNaN(testData.TestItemOfInsulationResistance.Value) ? "" : testData.TestItemOfInsulationResistance.Value.ToString()));
                dataOut.Add(new NPOIValue(sheetName, startRow + 1, startColumn, testData.TestItemOfInsulationResistance_High.Value));
                dataOut.Add(new NPOIValue(sheetName, startRow + 2, startColumn, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                dataOut.Add(new NPOIValue(sheetName, startRow + 3, startColumn, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));

                // Rows 6 to 10 hold delta TCR only when it is checked. Hysteresis (rows 11 and 12)
                // and data difference (rows 13 and 14) keep fixed rows, so they do not shift up
                // when these cells are skipped.
                if (testData.TestItemOfIndicator.TestItemOfDeltaTCR.IsCheck)
                {
                    dataOut.Add(new NPOIValue(sheetName, startRow + 4, startColumn, testData.TestItemOfIndicator.TestItemOfDeltaTCR.NominalTCRStr));
                    dataOut.Add(new NPOIValue(sheetName, startRow + 5, startColumn, testData.TestItemOfIndicator.TestItemOfDeltaTCR.TCRStr));
                    dataOut.Add(new NPOIValue(sheetName, startRow + 6, startColumn, testData.TestItemOfIndicator.TestItemOfDeltaTCR.DeltaTCRStr));
                    dataOut.Add(new NPOIValue(sheetName, startRow + 7, startColumn, testData.TestItemOfIndicator.TestItemOfDeltaTCR.UpToleranceOfDeltaTCRStr));
                    dataOut.Add(new NPOIValue(sheetName, startRow + 8, startColumn, testData.TestItemOfIndicator.TestItemOfDeltaTCR.DownToleranceOfDeltaTCRStr));
                }

                dataOut.Add(new NPOIValue(sheetName, startRow + 9, startColumn, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                dataOut.Add(new NPOIValue(sheetName, startRow + 10, startColumn, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));

                dataOut.Add(new NPOIValue(sheetName, startRow + 11, startColumn, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                dataOut.Add(new NPOIValue(sheetName, startRow + 12, startColumn, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));

                // The scientific-notation TCR on row 20 is written regardless of IsCheck, unlike
                // the other delta TCR fields.
                dataOut.Add(new NPOIValue(sheetName, startRow + 18, startColumn, testData.TestItemOfIndicator.TestItemOfDeltaTCR.TCRStr_ScientificNotation));


                // startRow stays 2, so the seven setting texts go to rows 2 through 8 of column 6.
                startColumn = 6;
                dataOut.Add(new NPOIValue(sheetName, startRow, startColumn, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                dataOut.Add(new NPOIValue(sheetName, startRow + 1, startColumn, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                dataOut.Add(new NPOIValue(sheetName, startRow + 2, startColumn, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                dataOut.Add(new NPOIValue(sheetName, startRow + 3, startColumn, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));
                dataOut.Add(new NPOIValue(sheetName, startRow + 4, startColumn, GetCalItemSettingTxt(testData.TestItemOfInsulationResistance)));
                dataOut.Add(new NPOIValue(sheetName, startRow + 5, startColumn, GetCalItemSettingTxt(testData.TestItemOfInsulationResistance_High)));
                dataOut.Add(new NPOIValue(sheetName, startRow + 6, startColumn, GetCalItemSettingTxt(testData.TestItemOfStability)));
            }
            return dataOut;
        }
        /// <summary>
        /// Writes the per-point summary and raw data for the RTD set points. Point i owns an
        /// eight-column block starting at column 5 + 8 * i (point 0 at column 5, point 1 at column
        /// 13). That block is used in summary rows 28 to 41 and in each round trip's detail block.
        /// The method also writes the averages of the 0 °C, 100 °C and first other point, and the
        /// largest uncertainty, to fixed cells in columns 2 and 3.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var datalist = base.GetData_TestDataInfo(testDataBase, sheetName);
            var testData = (testDataBase as GBT30121_2013_TeatData);
            if (testData == null)
                return datalist;


            int indexNum = -1;//最大不确度 校准点索引值
            // num counts only the points that are neither 0 °C nor 100 °C, so only the first such
            // point fills row 19.
            int num = -1;
            // Stops at the first set point that is not an RTDSetPointDataFinalResult, so indexNum
            // can refer only to points visited before it.
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                var sd=testData.TestItemOfIndicator.SetPointDatas[i] as RTDSetPointDataFinalResult;
                if (sd == null)
                    break;

                int startRow = 31;
                int startColumn = 5 + 8 * i;

                // The unit header at row 26, column 7, is written once, from the first point.
                if (i==0)
                    datalist.Add(new NPOIValue(sheetName, startRow - 5, 7, sd.TemperatureSetPoint.Unit));

                // Example: set points 0, 50, 100 and 150 °C. 0 fills row 17, 50 fills row 19 (num
                // becomes 0), 100 fills row 18, and 150 writes nothing here because num becomes 1.
                // The match uses the Temperature equality operator.
                if (sd.TemperatureSetPoint == new Temperature(0, TemperatureUnit.C))//0度比较特殊
                {
                    datalist.Add(new NPOIValue(sheetName, 17, 2, sd.AverageString));
                    datalist.Add(new NPOIValue(sheetName, 17, 3, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
                }
                else if (sd.TemperatureSetPoint == new Temperature(100, TemperatureUnit.C))//100度比较特殊
                {
                    datalist.Add(new NPOIValue(sheetName, 18, 2, sd.AverageString));
                    datalist.Add(new NPOIValue(sheetName, 18, 3, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
                }
                else
                {
                    num++;
                    if (num == 0)
                    {
                        datalist.Add(new NPOIValue(sheetName, 19, 2, sd.AverageString));
                        datalist.Add(new NPOIValue(sheetName, 19, 3, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
                    }
                }

                // Summary rows of the point's first column: 28 set point, 31 average, then 32 to
                // 37 as tolerance/value pairs for difference, maximum reading error and
                // hysteresis.
                datalist.Add(new NPOIValue(sheetName, startRow - 3, startColumn, sd.CalibrationPoint.BindingSetPoint));
                datalist.Add(new NPOIValue(sheetName, startRow, startColumn, sd.AverageString));
                datalist.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sd.ToleranceOfDifference.BindingString));
                datalist.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sd.DifferenceString));
                datalist.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sd.ToleranceOfMaxReadingError.BindingString));
                datalist.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sd.MaxReadingErrorStr));
                datalist.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sd.ToleranceOfHysteresisError.BindingString));
                datalist.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sd.HysteresisErrorStr));


                // A missing Passed value counts as not passed, so only an explicit true gives the
                // Pass conclusion on row 41.
                CalibrationRecordTestItemStatus stu = ((!sd.Passed.HasValue || !sd.Passed.Value) ? CalibrationRecordTestItemStatus.UnPass
                                                                               : CalibrationRecordTestItemStatus.Pass);
                datalist.Add(new NPOIValue(sheetName, startRow + 10, startColumn, this.GetCalItemSettingTxt(stu, "Conclusion", true)));


                if (sd.Uncertainty != null)//不确定度统一表格中任何一个校准点能力相当，不会出现一个为0，另一个不为0，所以这里用不确定度来判断NPOI数据的输入判断，
                {
                    // Rows 38 to 40 get the uncertainty with its unit, the k factor, and one
                    // combined text of the form U=<uncertainty><unit> , k=<k> built from the same
                    // parts.
                    datalist.Add(new NPOIValue(sheetName, startRow + 7, startColumn, sd.UncertaintyString));
                    datalist.Add(new NPOIValue(sheetName, startRow + 7, startColumn + 1, sd.Uncertainty.Uncertainty.Unit));
                    datalist.Add(new NPOIValue(sheetName, startRow + 8, startColumn, sd.Uncertainty.K));
                    datalist.Add(new NPOIValue(sheetName, startRow + 9, startColumn, "U=" + sd.UncertaintyString + sd.Uncertainty.Uncertainty.Unit.ToString() + " , k=" + sd.Uncertainty.K.ToString()));

                    // Keeps the index of the largest uncertainty value seen. The strict less-than
                    // keeps the earlier point on ties, so values 0.02, 0.05 and 0.05 leave
                    // indexNum at 1.
                    if (indexNum == -1)
                    {
                        indexNum = i;
                    }
                    else
                    {
                        if (testData.TestItemOfIndicator.SetPointDatas[indexNum].Uncertainty.Uncertainty.Value < sd.Uncertainty.Uncertainty.Value)
                        {
                            indexNum = i;
                        }
                    }
                }
                // Shifts to the unit column next to each value. The round-trip loop below resets
                // startColumn to 5 + 8 * i, so this shift does not carry into the detail blocks.
                startColumn += 1;

                // Units for rows 31 to 37. Difference and its tolerance share
                // MaxDifferenceUnitStr; the error rows use the set-point temperature unit.
                datalist.Add(new NPOIValue(sheetName, startRow, startColumn, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
                datalist.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sd.MaxDifferenceUnitStr));
                datalist.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sd.MaxDifferenceUnitStr));
                datalist.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sd.TemperatureSetPoint.Unit));
                datalist.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sd.TemperatureSetPoint.Unit));
                datalist.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sd.TemperatureSetPoint.Unit));
                datalist.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sd.TemperatureSetPoint.Unit));



                // Round trip j gets a vertical block starting at row 62 + 110 * j (62, 172, …).
                // The single-point layout reaches startRow + 94, for example row 156 for j = 0,
                // which stays above the next block's header at row 164.
                for (int j = 0; j < sd.RoundTripSetPointData.Count; j++)//正反行
                {
                    // A non-RTD round trip ends the loop for this set point only; the outer loop
                    // goes on to the next point.
                    var rtsd = sd.RoundTripSetPointData[j] as RTDRoundTripSetPointData;
                    if (rtsd==null)
                        break;

                    // Must come before the two single-point calls, which read GroupBinding into
                    // their composed string. Setting it after them would give each block the
                    // previous round trip's group.
                    this.GroupBinding = rtsd.GroupBindingString;

                    startRow = 62 + 110 * j;
                    startColumn = 5 + 8 * i;

                    // The round trip's unit header goes to row startRow - 8, column 7, from the
                    // first point only. The set point goes to row startRow - 6 in the point's
                    // column.
                    if(i==0)
                        datalist.Add(new NPOIValue(sheetName, startRow - 8, 7, rtsd.TemperatureSetPoint.Unit));

                    datalist.Add(new NPOIValue(sheetName, startRow - 6, startColumn, rtsd.CalibrationPoint.BindingSetPoint));

                    // Ascending data takes the first four columns of the point's block and
                    // descending data the next four, which is why blocks are eight columns wide.
                    // Both calls append straight into datalist; the list they return is that same
                    // object.
                    this.GetData_TestDataSinglePointInfo(datalist, rtsd.AscSetPointData, sheetName, startRow, startColumn);
                    this.GetData_TestDataSinglePointInfo(datalist, rtsd.DescSetPointData, sheetName, startRow, startColumn + 4);

                    // The round-trip results use offsets 16, 18 and 19 past startRow + 47. The
                    // single-point layout leaves those offsets free in its own +47 section, so the
                    // two share that section without overwriting.
                    startRow = startRow + 47;

                    datalist.Add(new NPOIValue(sheetName, startRow + 16, startColumn, rtsd.MaxReadingErrorStr));
                    datalist.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 2, rtsd.TemperatureSetPoint.Unit));
                    datalist.Add(new NPOIValue(sheetName, startRow + 18, startColumn, rtsd.ToleranceOfHysteresisError.BindingString));
                    datalist.Add(new NPOIValue(sheetName, startRow + 18, startColumn + 2, rtsd.TemperatureSetPoint.Unit));
                    datalist.Add(new NPOIValue(sheetName, startRow + 19, startColumn, rtsd.HysteresisErrorStr));
                    datalist.Add(new NPOIValue(sheetName, startRow + 19, startColumn + 2, rtsd.TemperatureSetPoint.Unit));

                }
            }

            if (indexNum != -1)//最大不确度 的值，整张表中不确度能力相当，打印一次即可
            {
                // Rows 15 and 16, columns 2 and 3, get the chosen point's uncertainty, unit and k.
                // Nothing is written when no visited point had an uncertainty.
                datalist.Add(new NPOIValue(sheetName, 15, 2, testData.TestItemOfIndicator.SetPointDatas[indexNum].UncertaintyString));
                datalist.Add(new NPOIValue(sheetName, 15, 3, testData.TestItemOfIndicator.SetPointDatas[indexNum].Uncertainty.Uncertainty.Unit));
                datalist.Add(new NPOIValue(sheetName, 16, 2, testData.TestItemOfIndicator.SetPointDatas[indexNum].Uncertainty.K));
            }
            return datalist;
        }

        /// <summary>
        /// Appends one direction's raw readings and derived values for a point to data and returns
        /// that same list; input that is not RTDSetPointData adds nothing. Rows are relative to
        /// startRow: header at 0, UUT readings from 1, their averages at 21, reference header at
        /// 24, reference readings from 25, their averages at 45, then a derived section from +47.
        /// Columns span startColumn to startColumn + 3.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            var sp = sPBase as RTDSetPointData;
            if (sp == null)
                return data;

            // UUT header row: output unit and temperature unit. The Ra and Rb columns get no
            // header here.
            data.Add(new NPOIValue(sheetName, startRow, startColumn, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 1, sp.TemperatureSetPoint.Unit));
            // Reading i goes to row startRow + 1 + i. UUTTemperatureData, Ra and Rb are indexed by
            // the same i, so each needs at least as many entries as UUTData. With the averages at
            // offset 21, up to 20 readings fit before they overlap.
            for (int i = 0; i < sp.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, sp.UUTData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 1, sp.UUTTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 2, sp.Ra[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 3, sp.Rb[i].BindingString));
            }

            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, sp.UUTAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 1, sp.UUTTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, sp.RaAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 3, sp.RbAverageString));
       
            // Reference header row: reference unit, temperature unit, the reference's electrical
            // unit, and the temperature unit again for the CoolEnd column.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, sp.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 1, sp.TemperatureSetPoint.Unit));
            // The null-conditional gives a null cell when the point has no reference device; the
            // same holds for every Reference?. and EReference?. below.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 2, sp.Reference?.ElectricUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 3, sp.TemperatureSetPoint.Unit));
            // Reference reading i goes to row startRow + 25 + i, with the other three lists
            // indexed in step with RefData. With the averages at offset 45, 20 readings fit.
            for (int i = 0; i < sp.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn, sp.RefData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 1, sp.RefTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 2, sp.RefElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 3, sp.CoolEndRefTemperatureData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, sp.RefAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 1, sp.RefTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2, sp.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 3, sp.CoolEndRefTemperatureString));

            // From here on, offsets count from the derived section. For the first round trip in
            // GetData_TestDataInfo this section starts at row 109 (62 + 47).
            startRow = startRow + 47;
            data.Add(new NPOIValue(sheetName, startRow, startColumn, sp.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, (sp.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sp.NominalUUTDCString));
            // The unit of the nominal DC value is the output unit and the temperature unit joined
            // by a slash.
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, string.Concat((sp.TestData as TemperatureTestData).DUTOutputSingalUnitString, "/", sp.TemperatureSetPoint.Unit.ToString())));
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sp.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sp.NominalRefEValueString));//修正前标准器示值
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn + 2, sp.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sp.RefDCValueString));//修正前标准器等效直流值
            // The unit beside the equivalent DC value is empty when the nominal reference value
            // string is null or empty, so no unit appears without a number.
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn + 2, string.IsNullOrEmpty(sp.NominalRefEValueString) ?
                                                                                    string.Empty : string.Format("{0}/{1}", sp.NominalRefEValueUnitString, sp.TemperatureSetPoint.Unit)));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sp.Reference?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sp.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, sp.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, sp.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, sp.Reference?.DueDate));
            // The electrical reference's device number and name share row +10 and are written only
            // when an electrical reference exists.
            if (sp.EReference != null)
            {
                data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, sp.EReference.DeviceNo));
                data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, sp.EReference.DeviceName));
            }
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, sp.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, sp.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn, sp.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 1, sp.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 2, sp.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, sp.eString));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 1, sp.tString));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, (TestData as TemperatureTestData).DUTOutputSingalUnitString));

            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn, sp.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn + 2, sp.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn, sp.DeltaString_t));
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn + 2, sp.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, sp.eTDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, (TestData as TemperatureTestData).DUTOutputSingalUnitString));

            // A TemperatureGauge reference reports its numeric correction value; any other
            // reference type uses the electrical correction value string.
            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn, sp.ReferenceType == TSetPointReferenceType.TemperatureGauge ? sp.RefCorrectionValue.ToString() : sp.ERefCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn + 2, sp.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, sp.EUUTCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, (sp.TestData as TemperatureTestData).DUTOutputSingalUnitString));

            // uutInfo is dereferenced below without a check, so the record's UUT info must be an
            // RTDInfo here. Both indicator lookups call the same method and keep the result only
            // if it has the cast type. The SPRT form is tested first wherever both are checked.
            var uutInfo=(CalRecord.UUTInfo as RTDInfo);
            var uutTechnicalIndicator= sp.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as SPRTTechnicalIndicator;
            var uutWireTechnicalIndicator= sp.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as RTDTechnicalIndicator;

            // Builds one cell of fields, each followed by the ┊ separator, the last one included.
            // The fields are the nominal value, the group binding, the resolution, four indicator
            // fields, then the two reference-derived strings. If neither indicator type matches,
            // the four indicator fields are omitted, giving five fields instead of nine.
            string strforjaunyi = "";
            strforjaunyi = strforjaunyi + sp.TemperatureSetPoint.Value.ToString() + "┊"; //标称值
            strforjaunyi = strforjaunyi + GroupBinding + "┊";

            strforjaunyi = strforjaunyi + uutInfo.ElectricalResolution.ToString() + "┊"; //UUT电阻等效分辨力
            if (uutTechnicalIndicator != null)
            {
                strforjaunyi = strforjaunyi + uutTechnicalIndicator.DecimalDigits.ToString() + "┊"; //显示分辨力
                strforjaunyi = strforjaunyi + uutTechnicalIndicator.TDecimalDigits.ToString() + "┊";//温度显示分辨力
                strforjaunyi = strforjaunyi + ReturnZero( uutTechnicalIndicator.Uncertainty) + "┊";  //UUT扩展不确定度
                strforjaunyi = strforjaunyi + ReturnZero(uutTechnicalIndicator.KofUncertainty.ToString()) + "┊"; //UNT包含因子K
            }
            else if (uutWireTechnicalIndicator != null)
            {
                strforjaunyi = strforjaunyi + uutWireTechnicalIndicator.DecimalDigits.ToString() + "┊"; //显示分辨力
                strforjaunyi = strforjaunyi + uutWireTechnicalIndicator.TDecimalDigits.ToString() + "┊";//温度显示分辨力
                strforjaunyi = strforjaunyi + ReturnZero(uutWireTechnicalIndicator.Uncertainty) + "┊";  //UUT扩展不确定度
                strforjaunyi = strforjaunyi + ReturnZero(uutWireTechnicalIndicator.KofUncertainty.ToString()) + "┊"; //UNT包含因子K
            }


            strforjaunyi = strforjaunyi + sp.RtpStringForCalculation + "┊"; //置换比
            strforjaunyi = strforjaunyi + sp.RefAverageStringWithCorrection + "┊"; //标准器的示值均值带修正值

            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn, strforjaunyi));
            // Rtp (row +23) and the actual Rtp (row +24) are written only for the SPRT indicator
            // type, and the actual value also has to be present and non-empty. Reference is used
            // without ?. here because a non-null indicator was obtained through Reference.
            if (uutTechnicalIndicator != null)
            {
                data.Add(new NPOIValue(sheetName, startRow + 23, startColumn, uutTechnicalIndicator.Rtp));
                data.Add(new NPOIValue(sheetName, startRow + 23, startColumn + 2, sp.Reference.ElectricUnitString));

                //实际置换比
                if (sp.ActualRtp != null && sp.ActualRtp.IsEmpty() == false)
                {
                    data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, sp.ActualRtp.Value.ToString()));
                    data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 2, sp.Reference.ElectricUnitString));
                }
            }
            // Separate Ra and Rb error strings on row +25 are written only for 3-wire UUTs.
            if (uutInfo.WireType == RTDWireType.Wire3)
            {
                //Ra Rb
                data.Add(new NPOIValue(sheetName, startRow + 25, startColumn, sp.eString_Ra));
                data.Add(new NPOIValue(sheetName, startRow + 25, startColumn + 1, sp.eString_Rb));
                data.Add(new NPOIValue(sheetName, startRow + 25, startColumn + 2, (sp.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            }

            data.Add(new NPOIValue(sheetName, startRow + 26, startColumn, sp.eTDeviationString_REF));
            data.Add(new NPOIValue(sheetName, startRow + 26, startColumn + 2, sp.Reference?.ElectricUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 27, startColumn, sp.ToleranceEValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 27, startColumn + 2, (sp.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 28, startColumn, sp.DeltaString_e));
            data.Add(new NPOIValue(sheetName, startRow + 28, startColumn + 2, (sp.TestData as TemperatureTestData).DUTOutputSingalUnitString));

            // Rows +29 to +36 describe the reference device and rows +37 to +46 the electrical
            // reference; each cell is null when its device is absent.
            data.Add(new NPOIValue(sheetName, startRow + 29, startColumn, sp.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 30, startColumn, sp.Reference?.Model));
            data.Add(new NPOIValue(sheetName, startRow + 31, startColumn, sp.Reference?.CalDate));
            data.Add(new NPOIValue(sheetName, startRow + 32, startColumn, sp.Reference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 33, startColumn, sp.Reference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, startRow + 34, startColumn, sp.Reference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName, startRow + 35, startColumn, sp.Reference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName, startRow + 36, startColumn, sp.Reference?.Multimeter_Range));
            data.Add(new NPOIValue(sheetName, startRow + 37, startColumn, sp.EReference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 38, startColumn, sp.EReference?.Model));
            data.Add(new NPOIValue(sheetName, startRow + 39, startColumn, sp.EReference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 40, startColumn, sp.EReference?.CalDate));
            data.Add(new NPOIValue(sheetName, startRow + 41, startColumn, sp.EReference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 42, startColumn, sp.EReference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 43, startColumn, sp.EReference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, startRow + 44, startColumn, sp.EReference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, sp.EReference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName, startRow + 46, startColumn, sp.EReference?.Multimeter_Range));

            // Start time, finish time and elapsed time share row +47, which is startRow + 94 of
            // the whole block and the last row this method writes. Each cell is null when its
            // value is not set.
            data.Add(new NPOIValue(sheetName, startRow + 47, startColumn, sp.StartTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 47, startColumn + 1, sp.FinishTestDate?.ToString()));

            data.Add(new NPOIValue(sheetName, startRow + 47, startColumn + 2, sp.TestElapsedTime?.ToString()));

            return data;
        }

        /// <summary>
        /// Returns 0.000 for null or empty input and the input itself otherwise, so the indicator
        /// fields of the composed string always hold some text. Whitespace-only strings pass
        /// through unchanged.
        /// </summary>
        private string ReturnZero( string  value)
        {
            if (value == null||value=="")
            {
                return "0.000";
            }
            else
            {
                return value;
            }
        }
    }
}
