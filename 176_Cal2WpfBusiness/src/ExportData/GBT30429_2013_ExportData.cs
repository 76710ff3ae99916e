/*
 * Builds the spreadsheet export for a GBT30429_2013 temperature calibration by turning calibration
 * results into NPOIValue cells, each holding a sheet name, a row, a column and a value. Each
 * override of a TemperatureExportDataBase hook takes the list the base class built and appends its
 * own cells. The configuration-info override is the exception: it starts from an empty list. Most
 * overrides add nothing when the test data is not a GBT30429_2013_TestData. GetData_TestDataInfo
 * walks the set points and their round trips, storing each round trip's group binding in
 * GroupBinding before it calls GetData_TestDataSinglePointInfo for the ascending and the
 * descending readings, and that helper reads the property back, so the property must be set before
 * each call. Every position is an absolute template cell or a fixed offset from an anchor, so
 * these numbers and the template layout must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Adds the cells that apply to GBT30429_2013_TestData, CheapMetalTCInfo and CheapMetalTC
    /// set-point data on top of the base temperature export. Row and column arguments are passed
    /// straight to NPOIValue.
    /// </summary>
    public class GBT30429_2013_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// Holds the group binding of the round trip being exported. Only the round-trip loop in
        /// GetData_TestDataInfo writes it, and GetData_TestDataSinglePointInfo reads it, so after
        /// an export it keeps the value of the last round trip processed.
        /// </summary>
        private string _GroupBinding = "";
        public string GroupBinding 
        { 
            get { return _GroupBinding; } 
            set { _GroupBinding = value; } 
        }

        /// <summary>
        /// Appends UUT details to column 3 of the info sheet: accuracy on row 13, accuracy level
        /// name on row 14, sub type on row 15 and diameter on row 17. Row 16 is not touched here.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> datas = base.GetInfo_UUTInfo_UUTIndexInfo();
            // When UUTInfo is not a CheapMetalTCInfo, the cast gives null and the base list is
            // returned without additions.
            CheapMetalTCInfo info = CalRecord.UUTInfo as CheapMetalTCInfo;
            if (info != null)
            {
                // The accuracy object itself, not a string, is handed to NPOIValue as the cell
                // value.
                datas.Add(new NPOIValue(InfoSheetName,
                                        13,
                                        3,
                                        info.Accuracy));
                // Row 14 is written only when both Accuracy and its Level are present, so a
                // missing level leaves the cell as the template has it instead of throwing.
                if (info.Accuracy != null && info.Accuracy.Level != null)
                    datas.Add(new NPOIValue(InfoSheetName,
                                            14,
                                            3,
                                            info.Accuracy.Level.LevelName));
                datas.Add(new NPOIValue(InfoSheetName,
                                        15,
                                        3,
                                        info.SubUUTType));
                datas.Add(new NPOIValue(InfoSheetName,
                                        17,
                                        3,
                                        info.TCDiameter));
            }
            return datas;
        }

        /// <summary>
        /// Writes the configuration summary into column 15 of the info sheet on rows 3, 7, 9, 11,
        /// 13 and 15. The list does not come from the base class, so only these six cells are
        /// returned.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> datas = new List<NPOIValue>();
            // The cast result is used without a check, so this method expects TestData to be a
            // GBT30429_2013_TestData whose indicator item and profile are set.
            GBT30429_2013_TestData testData = TestData as GBT30429_2013_TestData;
            datas.Add(new NPOIValue(InfoSheetName,
                                    3,
                                    15,
                                    testData.SetPointUnitString)); 
            datas.Add(new NPOIValue(InfoSheetName,
                                    7,
                                    15,
                                    testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            // The profile is cast to TemperatureCalibrationProfile, and its PointDivisionMethod is
            // written as the text ToString returns.
            datas.Add(new NPOIValue(InfoSheetName,
                                    9,
                                    15,
                                    (testData.Profile as DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            datas.Add(new NPOIValue(InfoSheetName,
                                    11,
                                    15,
                                    testData.TestItemOfIndicator.CalibrationItemProfile.Groups));
            datas.Add(new NPOIValue(InfoSheetName,
                                    13,
                                    15,
                                    testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            // This counts every set-point entry. The per-point loops elsewhere stop at the first
            // entry of another type, so this count can be larger than the number of set points
            // actually written out.
            datas.Add(new NPOIValue(InfoSheetName,
                                    15,
                                    15,
                                    testData.TestItemOfIndicator.SetPointDatas.Count));
            return datas;
        }

        /// <summary>
        /// Extends the base result info with outcome texts, notes, errors and tolerances, all
        /// anchored at row 3, column 39. Outcome texts are two rows apart: appearance on row 7,
        /// reading error 9, hysteresis 11, data difference 13, insulation resistance 27,
        /// high-voltage insulation resistance 29 and stability 31.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> datas = base.GetInfo_CalibrationResultInfo();
            // If the cast fails, only the base cells are returned.
            GBT30429_2013_TestData testData = TestData as GBT30429_2013_TestData;
            if (testData != null)
            {
                // Every cell below adds an even offset to these anchors; for example, row + 24
                // gives row 27 for insulation resistance.
                int row = 3;
                int column = 39;
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + 4,
                                        column,
                                        GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + 6,
                                        column,
                                        GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + 8,
                                        column,
                                        GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + 10,
                                        column,
                                        GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + 24,
                                        column,
                                        GetCalItemSettingTxt(testData.TestItemOfInsulationResistance)));
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + 26,
                                        column,
                                        GetCalItemSettingTxt(testData.TestItemOfInsulationResistance_High)));
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + 28,
                                        column,
                                        GetCalItemSettingTxt(testData.TestItemOfStability)));
                // Notes go one column to the right of their outcome text, in column 40, and only
                // for the first four items. Insulation resistance and stability get no note cell.
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + 4,
                                        column + 1,
                                        testData.TestItemOfAppearanceCheck.Note));
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + 6,
                                        column + 1,
                                        testData.TestItemOfIndicator.TestItemOfReadingError.Note));
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + 8,
                                        column + 1,
                                        testData.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + 10,
                                        column + 1,
                                        testData.TestItemOfIndicator.TestItemOfDataDifference.Note));
                // The error and tolerance pairs fill the rows between the data-difference outcome
                // (row 13) and the insulation outcome (row 27). Reading error and its tolerance
                // take rows 15 and 17, hysteresis rows 19 and 21, and data difference rows 23 and
                // 25.
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + 12,
                                        column,
                                        testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + 14,
                                        column,
                                        testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + 16,
                                        column,
                                        testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + 18,
                                        column,
                                        testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + 20,
                                        column,
                                        testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + 22,
                                        column,
                                        testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
            }
            return datas;
        }

        /// <summary>
        /// Lists the set points on the info sheet, one row per point starting at row 3: the
        /// calibration point in column 43 and the maximum correction value in column 44. For
        /// example, the third set point (i = 2) goes on row 5.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            List<NPOIValue> datas = base.GetInfo_CalibrationResultData();
            GBT30429_2013_TestData testData = TestData as GBT30429_2013_TestData;
            // Without GBT30429_2013_TestData, only the base result data is returned.
            if (testData == null)
                return datas;
            int row = 3;
            int column = 43;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                CheapMetalTCSetPointDataFinalResult setPointDataFinalResult = testData.TestItemOfIndicator.SetPointDatas[i] as CheapMetalTCSetPointDataFinalResult;
                // The loop stops at the first set point that is not a
                // CheapMetalTCSetPointDataFinalResult, so later points are left out even if they
                // would match.
                if (setPointDataFinalResult == null)
                {
                    break;
                }
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + i,
                                        column,
                                        setPointDataFinalResult.CalibrationPoint.BindingSetPoint));
                datas.Add(new NPOIValue(InfoSheetName,
                                        row + i,
                                        column + 1,
                                        setPointDataFinalResult.MaxCorrectionValueStr));
            }
            return datas;
        }

        /// <summary>
        /// Fills the header block of the given data sheet. Errors and tolerances for reading,
        /// hysteresis and data difference go in column 2 on rows 2 to 7, and outcome texts for
        /// appearance, reading, hysteresis and data difference go in column 6 on rows 2 to 5. The
        /// caller supplies the sheet name, so the same layout can be placed on any sheet.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase,string sheetName)
        {
            List<NPOIValue> datas = base.GetData_TestItemInfo(testDataBase,sheetName);
            // This uses the test data passed in, not the TestData property, so each sheet can show
            // its own test data.
            GBT30429_2013_TestData testData = testDataBase as GBT30429_2013_TestData;
            if (testData != null )
            {
                // Rows alternate error and tolerance: an even row holds an item's error and the
                // next odd row its tolerance.
                datas.Add(new NPOIValue(sheetName,
                                        2,
                                        2,
                                        testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                datas.Add(new NPOIValue(sheetName,
                                        3,
                                        2,
                                        testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                datas.Add(new NPOIValue(sheetName,
                                        4,
                                        2,
                                        testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                datas.Add(new NPOIValue(sheetName,
                                        5,
                                        2,
                                        testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                datas.Add(new NPOIValue(sheetName,
                                        6,
                                        2,
                                        testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                datas.Add(new NPOIValue(sheetName,
                                        7,
                                        2,
                                        testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                // The outcome texts sit in column 6 on the same rows as the first four error
                // cells, so each row pairs two unrelated values.
                datas.Add(new NPOIValue(sheetName,
                                        2,
                                        6,
                                        GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                datas.Add(new NPOIValue(sheetName,
                                        3,
                                        6,
                                        GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                datas.Add(new NPOIValue(sheetName,
                                        4,
                                        6,
                                        GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                datas.Add(new NPOIValue(sheetName,
                                        5,
                                        6,
                                        GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));
            }
            return datas;
        }

        /// <summary>
        /// Writes each set point's results and raw round-trip readings onto the data sheet, then
        /// the largest uncertainty found. Each set point owns an 8-column band starting at column 5
        /// + 8 × i. Its results sit on rows 28 to 41, and each of its round trips gets a 110-row
        /// block starting at row 62 + 110 × j, where the ascending readings fill the band's first
        /// four columns and the descending readings the last four.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> datas = base.GetData_TestDataInfo(testDataBase, sheetName);
            GBT30429_2013_TestData testData = testDataBase as GBT30429_2013_TestData;
            if (testData == null)
                return datas;
            // Index of the set point with the largest uncertainty seen so far. The value -1 means
            // no exported point has had an uncertainty yet, and in that case the summary cells
            // after the loop are skipped.
            int maxSigma_Index = -1;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                CheapMetalTCSetPointDataFinalResult setPointData = testData.TestItemOfIndicator.SetPointDatas[i] as CheapMetalTCSetPointDataFinalResult;
                if (setPointData == null)
                {
                    // Stopping here also ends the uncertainty search, so points after the first
                    // set point of another type never count toward the maximum.
                    break;
                }
                int row = 31;
                // For example, i = 0 uses column 5, i = 1 column 13 and i = 2 column 21, and the
                // column after each holds that point's units.
                int column = 5 + 8 * i;
                // The temperature unit header is written once, from the first set point, at row
                // 26, column 7.
                if (i == 0)
                    datas.Add(new NPOIValue(sheetName,
                                            row - 5,
                                            7,
                                            setPointData.TemperatureSetPoint.Unit));
                // The calibration point sits three rows above the result rows, on row 28. Average,
                // difference tolerance, difference, reading-error tolerance, reading error,
                // hysteresis tolerance and hysteresis error then fill rows 31 to 37.
                datas.Add(new NPOIValue(sheetName,
                                        row - 3,
                                        column,
                                        setPointData.CalibrationPoint.BindingSetPoint));
                datas.Add(new NPOIValue(sheetName,
                                        row,
                                        column,
                                        setPointData.AverageString));
                datas.Add(new NPOIValue(sheetName,
                                        row + 1,
                                        column,
                                        setPointData.ToleranceOfDifference.BindingString));
                datas.Add(new NPOIValue(sheetName,
                                        row + 2,
                                        column,
                                        setPointData.DifferenceString));
                datas.Add(new NPOIValue(sheetName,
                                        row + 3,
                                        column,
                                        setPointData.ToleranceOfMaxReadingError.BindingString));
                datas.Add(new NPOIValue(sheetName,
                                        row + 4,
                                        column,
                                        setPointData.MaxReadingErrorStr));
                datas.Add(new NPOIValue(sheetName,
                                        row + 5,
                                        column,
                                        setPointData.ToleranceOfHysteresisError.BindingString));
                datas.Add(new NPOIValue(sheetName,
                                        row + 6,
                                        column,
                                        setPointData.HysteresisErrorStr));
                // A Passed value of null counts as false, so only an explicit true gives Pass.
                // GetCalItemSettingTxt turns the status into the conclusion text on row 41.
                CalibrationRecordTestItemStatus cabTestStatus = setPointData.Passed == null || !(bool)setPointData.Passed ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                datas.Add(new NPOIValue(sheetName,
                                        row + 10,
                                        column,
                                        GetCalItemSettingTxt(cabTestStatus, "Conclusion", true)));
                // Rows 38 to 40 are written only when the set point has an uncertainty, and only
                // such points take part in the maximum search. Without an uncertainty, those rows
                // keep whatever the template holds.
                if (setPointData.Uncertainty != null)
                {
                    datas.Add(new NPOIValue(sheetName,
                                            row + 7,
                                            column,
                                            setPointData.UncertaintyString));
                    datas.Add(new NPOIValue(sheetName,
                                            row + 7,
                                            column + 1,
                                            setPointData.Uncertainty.Uncertainty.Unit));
                    datas.Add(new NPOIValue(sheetName,
                                            row + 8,
                                            column,
                                            setPointData.Uncertainty.K));
                    // Builds a one-line summary; for example, UncertaintyString "0.5", unit "°C"
                    // and K 2 give "U=0.5°C , k=2".
                    datas.Add(new NPOIValue(sheetName,
                                            row + 9,
                                            column,
                                            string.Format("U={0}{1}" + " , k={2}",
                                              setPointData.UncertaintyString,
                                              setPointData.Uncertainty.Uncertainty.Unit,
                                              setPointData.Uncertainty.K)));
                    // The comparison is strict, so on equal values the earlier point wins; with
                    // values 0.3, 0.5 and 0.5 the index ends at 1. The index is only ever set
                    // inside this block, so the point it names always has an uncertainty.
                    if (maxSigma_Index == -1)
                    {
                        maxSigma_Index = i;
                    }
                    else if (testData.TestItemOfIndicator.SetPointDatas[maxSigma_Index].Uncertainty.Uncertainty.Value < setPointData.Uncertainty.Uncertainty.Value)
                    {
                        maxSigma_Index = i;
                    }
                }
                // Moves one column right for the unit cells next to the values. The output-signal
                // unit goes beside the average, the difference unit beside both the difference
                // tolerance and the difference, and the temperature unit beside the four
                // reading-error and hysteresis rows.
                column++;
                datas.Add(new NPOIValue(sheetName,
                                        row,
                                        column,
                                        (setPointData.TestData as DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).DUTOutputSingalUnitString));
                // Rows 32 and 33 both show MaxDifferenceUnitStr, because the tolerance and the
                // measured difference share one unit.
                datas.Add(new NPOIValue(sheetName,
                                        row + 1,
                                        column,
                                        setPointData.MaxDifferenceUnitStr));
                datas.Add(new NPOIValue(sheetName,
                                        row + 2,
                                        column,
                                        setPointData.MaxDifferenceUnitStr));
                datas.Add(new NPOIValue(sheetName,
                                        row + 3,
                                        column,
                                        setPointData.TemperatureSetPoint.Unit));
                datas.Add(new NPOIValue(sheetName,
                                        row + 4,
                                        column,
                                        setPointData.TemperatureSetPoint.Unit));
                datas.Add(new NPOIValue(sheetName,
                                        row + 5,
                                        column,
                                        setPointData.TemperatureSetPoint.Unit));
                datas.Add(new NPOIValue(sheetName,
                                        row + 6,
                                        column,
                                        setPointData.TemperatureSetPoint.Unit));
                // Round trips are exported in order, and the loop stops at the first entry that is
                // not a CheapMetalTCRoundTripSetPointData.
                for (int j = 0; j < setPointData.RoundTripSetPointData.Count; j++)
                {
                    CheapMetalTCRoundTripSetPointData roundTripSetPointData = setPointData.RoundTripSetPointData[j] as CheapMetalTCRoundTripSetPointData;
                    if (roundTripSetPointData == null)
                    {
                        break;
                    }
                    // This must run before the two helper calls below, because
                    // GetData_TestDataSinglePointInfo reads GroupBinding to build its extended
                    // information cell. Otherwise the helper would use the previous round trip's
                    // binding.
                    this.GroupBinding = roundTripSetPointData.GroupBindingString;
                    // For j = 0 the block starts at row 62 and for j = 1 at row 172. The helper
                    // writes up to 92 rows below the start, so consecutive blocks never overlap.
                    int row_roundTrip = 62 + 110 * j;
                    // This is the same band start as the set-point results above, so a point's
                    // round trips sit directly under its result columns.
                    int col_roundTrip = 5 + 8 * i;
                    // Above each block, the unit header goes eight rows up in column 7 (from the
                    // first set point only), and the calibration point goes six rows up; for j = 0
                    // these are rows 54 and 56.
                    if (i == 0)
                        datas.Add(new NPOIValue(sheetName,
                                                row_roundTrip - 8,
                                                7,
                                                roundTripSetPointData.TemperatureSetPoint.Unit));
                    datas.Add(new NPOIValue(sheetName,
                                            row_roundTrip - 6,
                                            col_roundTrip,
                                            roundTripSetPointData.CalibrationPoint.BindingSetPoint));
                    // Ascending readings take columns col to col + 3 and descending readings col +
                    // 4 to col + 7, which is why each band is 8 columns wide. The helper appends
                    // to datas in place, so its return value can be ignored.
                    GetData_TestDataSinglePointInfo(datas, roundTripSetPointData.AscSetPointData, sheetName, row_roundTrip, col_roundTrip);
                    GetData_TestDataSinglePointInfo(datas, roundTripSetPointData.DescSetPointData, sheetName, row_roundTrip, col_roundTrip + 4);
                    // This adds the same 47 rows the helper skips before its second part. The
                    // cells below then land at start + 63, + 65 and + 66 (rows 125, 127 and 128
                    // for the first block), which are the rows the helper leaves free between its
                    // own cells at + 62, + 64 and + 67.
                    row_roundTrip = row_roundTrip + 47;
                    datas.Add(new NPOIValue(sheetName,
                                            16 + row_roundTrip,
                                            col_roundTrip,
                                            roundTripSetPointData.MaxReadingErrorStr));
                    // Each round-trip value goes in the band's first column and its temperature
                    // unit two columns to the right, matching the helper's value and unit columns.
                    datas.Add(new NPOIValue(sheetName,
                                            16 + row_roundTrip,
                                            col_roundTrip + 2,
                                            roundTripSetPointData.TemperatureSetPoint.Unit));
                    datas.Add(new NPOIValue(sheetName,
                                            18 + row_roundTrip,
                                            col_roundTrip,
                                            roundTripSetPointData.ToleranceOfHysteresisError.BindingString));
                    datas.Add(new NPOIValue(sheetName,
                                            18 + row_roundTrip,
                                            col_roundTrip + 2,
                                            roundTripSetPointData.TemperatureSetPoint.Unit));
                    datas.Add(new NPOIValue(sheetName,
                                            19 + row_roundTrip,
                                            col_roundTrip,
                                            roundTripSetPointData.HysteresisErrorStr));
                    datas.Add(new NPOIValue(sheetName,
                                            19 + row_roundTrip,
                                            col_roundTrip + 2,
                                            roundTripSetPointData.TemperatureSetPoint.Unit));
                }
            }
            // The largest uncertainty goes into the sheet header: the value at row 8, column 2,
            // its unit at row 8, column 3, and K at row 9, column 2.
            if (maxSigma_Index != -1)
            {
                datas.Add(new NPOIValue(sheetName,
                                        8,
                                        2,
                                        testData.TestItemOfIndicator.SetPointDatas[maxSigma_Index].UncertaintyString));
                datas.Add(new NPOIValue(sheetName,
                                        8,
                                        3,
                                        testData.TestItemOfIndicator.SetPointDatas[maxSigma_Index].Uncertainty.Uncertainty.Unit));
                datas.Add(new NPOIValue(sheetName,
                                        9,
                                        2,
                                        testData.TestItemOfIndicator.SetPointDatas[maxSigma_Index].Uncertainty.K));
            }
            return datas;
        }

        /// <summary>
        /// 获取标准表读数数据
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            // Appends one direction's readings and derived values to data in place and returns the
            // same list. Input that is not CheapMetalTCSetPointData, including null, adds nothing,
            // and the block stays empty. Rows relative to startRow: unit header at + 0, UUT
            // readings from + 1, UUT averages at + 21, reference header at + 24, reference
            // readings from + 25, reference averages at + 45, then a details section from + 47 to
            // + 92. Only startColumn to startColumn + 3 are used.
            CheapMetalTCSetPointData spData = sPBase as CheapMetalTCSetPointData;
            if (spData == null)
                return data;

            // The header row gives each reading column its unit: output-signal unit, then
            // temperature unit, repeated for the two column pairs.
            data.Add(new NPOIValue(sheetName,
                                   startRow,
                                   startColumn,
                                   (spData.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName,
                                   startRow,
                                   startColumn + 1,
                                   spData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName,
                                   startRow,
                                   startColumn + 2,
                                   (spData.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName,
                                   startRow,
                                   startColumn + 3,
                                   spData.TemperatureSetPoint.Unit));
            // Each reading goes one row below the previous one, and 20 rows fit before the
            // averages at + 21; the 5th reading (i = 4) lands on startRow + 5. UUTData.Count
            // drives the loop, and the other three lists are read with the same index, so they
            // must hold at least as many entries.
            for (int i = 0; i < spData.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName,
                                       startRow + 1 + i,
                                       startColumn,
                                       spData.UUTData[i].BindingString));
                data.Add(new NPOIValue(sheetName,
                                       startRow + 1 + i,
                                       startColumn + 1,
                                       spData.UUTTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName,
                                       startRow + 1 + i,
                                       startColumn + 2,
                                       spData.UUTElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName,
                                       startRow + 1 + i,
                                       startColumn + 3,
                                       spData.CoolEndUUTTemperatureData[i].BindingString));
            }
            // Averages sit on a fixed row, not directly under the last reading, so fewer than 20
            // readings leave the rows in between unwritten.
            data.Add(new NPOIValue(sheetName,
                                   startRow + 21,
                                   startColumn,
                                   spData.UUTAverageString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 21,
                                   startColumn + 1,
                                   spData.UUTTemperatureAverageString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 21,
                                   startColumn + 2,
                                   spData.UUTElectricityAverageString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 21,
                                   startColumn + 3,
                                   spData.CoolEndUUTTemperatureString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 24,
                                   startColumn,
                                   spData.RefDataUnitString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 24,
                                   startColumn + 1,
                                   spData.TemperatureSetPoint.Unit));
            // Reference is read with ?., so a missing reference passes null for this cell instead
            // of throwing.
            data.Add(new NPOIValue(sheetName,
                                   startRow + 24,
                                   startColumn + 2,
                                   spData.Reference?.ElectricUnitString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 24,
                                   startColumn + 3,
                                   spData.TemperatureSetPoint.Unit));
            // The reference readings follow the same pattern: from + 25, with room for 20 before
            // the averages at + 45. RefData.Count drives the loop over the parallel reference
            // lists.
            for (int i = 0; i < spData.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName,
                                       startRow + 25 + i,
                                       startColumn,
                                       spData.RefData[i].BindingString));
                data.Add(new NPOIValue(sheetName,
                                       startRow + 25 + i,
                                       startColumn + 1,
                                       spData.RefTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName,
                                       startRow + 25 + i,
                                       startColumn + 2,
                                       spData.RefElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName,
                                       startRow + 25 + i,
                                       startColumn + 3,
                                       spData.CoolEndRefTemperatureData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName,
                                   startRow + 45,
                                   startColumn,
                                   spData.RefAverageString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 45,
                                   startColumn + 1,
                                   spData.RefTemperatureAverageString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 45,
                                   startColumn + 2,
                                   spData.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 45,
                                   startColumn + 3,
                                   spData.CoolEndRefTemperatureString));
            // The second part starts at startRow + 47. The caller adds the same 47 to its own row
            // so that its extra cells fit between this part's rows.
            startRow += 47;
            data.Add(new NPOIValue(sheetName,
                                   startRow,
                                   startColumn,
                                   spData.NominalUUTEValueString));
            // Values go in startColumn and their units in startColumn + 2; startColumn + 1 and + 3
            // are used only for a few paired values below.
            data.Add(new NPOIValue(sheetName,
                                   startRow,
                                   startColumn + 2,
                                   (spData.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 1,
                                   startColumn,
                                   spData.NominalUUTDCString));
            // This combines the output-signal unit and the temperature unit into one sensitivity
            // unit; for example, "mV" and "°C" give "mV/°C".
            data.Add(new NPOIValue(sheetName,
                                   startRow + 1,
                                   startColumn + 2,
                                   (spData.TestData as TemperatureTestData).DUTOutputSingalUnitString + "/" + spData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 2,
                                   startColumn,
                                   spData.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 3,
                                   startColumn,
                                   spData.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 3,
                                   startColumn + 2,
                                   spData.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 4,
                                   startColumn,
                                   spData.RefDCValueString));
            // Left blank when there is no nominal reference value. Otherwise it is the reference
            // unit over the temperature unit, like the sensitivity unit above.
            data.Add(new NPOIValue(sheetName,
                                   startRow + 4,
                                   startColumn + 2,
                                   string.IsNullOrEmpty(spData.NominalRefEValueString) ? 
                                        string.Empty : 
                                        string.Format("{0}/{1}", spData.NominalRefEValueUnitString, spData.TemperatureSetPoint.Unit)));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 5,
                                   startColumn,
                                   spData.Reference?.TempSensorGraduation));
            string strValue = string.Empty;
            // Turns the reference sensor graduation into a code: "S" gives "0", "B" gives "1", and
            // anything else gives "2", including a missing Reference or graduation.
            if (spData.Reference?.TempSensorGraduation == "S")
                strValue = "0"; 
            else if (spData.Reference?.TempSensorGraduation == "B")
                strValue = "1"; 
            else
                strValue = "2";
            data.Add(new NPOIValue(sheetName,
                                   startRow + 5,
                                   startColumn + 2,
                                   strValue));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 6,
                                   startColumn,
                                   spData.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 7,
                                   startColumn,
                                   spData.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 8,
                                   startColumn,
                                   spData.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 9,
                                   startColumn,
                                   spData.Reference?.DueDate));
            // An empty string is written instead of null when there is no electrical reference.
            // The later EReference cells use ?. and pass null instead.
            data.Add(new NPOIValue(sheetName,
                                   startRow + 10,
                                   startColumn,
                                   spData.EReference == null ? "" : spData.EReference.DeviceNo));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 11,
                                   startColumn,
                                   spData.RealTemperatureString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 11,
                                   startColumn + 2,
                                   spData.TemperatureSetPoint.Unit));
            // The deviation and the correction value share one row in adjacent columns, so the
            // unit moves to startColumn + 2 alongside them.
            data.Add(new NPOIValue(sheetName,
                                   startRow + 12,
                                   startColumn,
                                   spData.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 12,
                                   startColumn + 1,
                                   spData.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 12,
                                   startColumn + 2,
                                   spData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 13,
                                   startColumn,
                                   spData.eString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 13,
                                   startColumn + 2,
                                   (spData.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 14,
                                   startColumn,
                                   spData.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 14,
                                   startColumn + 2,
                                   spData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 15,
                                   startColumn,
                                   spData.DeltaString_t));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 15,
                                   startColumn + 2,
                                   spData.TemperatureSetPoint.Unit));
            // Rows + 16, + 18 and + 19 of this part are skipped here; the caller fills them with
            // round-trip results.
            data.Add(new NPOIValue(sheetName,
                                   startRow + 17,
                                   startColumn,
                                   spData.CorrectedString_t));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 17,
                                   startColumn + 2,
                                   spData.TemperatureSetPoint.Unit));
            // The compensating value always gets the fixed unit μV rather than a unit from the
            // data, and the cable specification goes beside it.
            data.Add(new NPOIValue(sheetName,
                                   startRow + 20,
                                   startColumn,
                                   spData.CompensatingValue));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 20,
                                   startColumn + 2,
                                   "μV"));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 20,
                                   startColumn + 3,
                                   spData.CompensatingCableSpecification));
            // A temperature-gauge reference uses the numeric RefCorrectionValue as text. Every
            // other reference type uses the electrical reference's correction string.
            data.Add(new NPOIValue(sheetName,
                                   startRow + 21,
                                   startColumn,
                                   spData.ReferenceType == TSetPointReferenceType.TemperatureGauge ? spData.RefCorrectionValue.ToString() : spData.ERefCorrectionValueString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 21,
                                   startColumn + 2,
                                   spData.RefDataUnitString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 22,
                                   startColumn,
                                   spData.EUUTCorrectionValueString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 22,
                                   startColumn + 2,
                                   (spData.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 23,
                                   startColumn,
                                   spData.DeltaString_e));
            // The value is the real temperature correction multiplied by the nominal UUT DC value,
            // rounded with the UUT's decimal digits; for example, 1.2 × 0.041 = 0.0492 before
            // rounding.
            data.Add(new NPOIValue(sheetName,
                                   startRow + 24,
                                   startColumn,
                                   Cal2.Util.DecimalDigitsRound.Round(spData.RealTemperatureCorrectionValue * spData.NominalUUTDC, spData.TestData.UUTDecimalDigits)));
            // The cast gives null when UUTInfo is not a TCInfo. The result is passed on as it is,
            // together with the GroupBinding the caller set for this round trip.
            TCInfo uuutInfo = CalRecord.UUTInfo as TCInfo;
            string strInformation = GetTCExtendedInformation(spData, GroupBinding, uuutInfo);
            data.Add(new NPOIValue(sheetName,
                                   startRow + 25,
                                   startColumn,
                                   strInformation));
            // Rows + 26 to + 33 describe the temperature reference and rows + 34 to + 44 the
            // electrical reference, one field per row in startColumn. All are read with ?., so a
            // missing device leaves its fields null.
            data.Add(new NPOIValue(sheetName,
                                   startRow + 26,
                                   startColumn,
                                   spData.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 27,
                                   startColumn,
                                   spData.Reference?.Model));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 28,
                                   startColumn,
                                   spData.Reference?.CalDate));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 29,
                                   startColumn,
                                   spData.Reference?.Reserve2));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 30,
                                   startColumn,
                                   spData.Reference?.Manufacturer));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 31,
                                   startColumn,
                                   spData.Reference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 32,
                                   startColumn,
                                   spData.Reference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 33,
                                   startColumn,
                                   spData.Reference?.Multimeter_Range));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 34,
                                   startColumn,
                                   spData.EReference?.DeviceName));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 35,
                                   startColumn,
                                   spData.EReference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 36,
                                   startColumn,
                                   spData.EReference?.Model));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 37,
                                   startColumn,
                                   spData.EReference?.CertNo));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 38,
                                   startColumn,
                                   spData.EReference?.CalDate));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 39,
                                   startColumn,
                                   spData.EReference?.DueDate));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 40,
                                   startColumn,
                                   spData.EReference?.Reserve2));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 41,
                                   startColumn,
                                   spData.EReference?.Manufacturer));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 42,
                                   startColumn,
                                   spData.EReference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 43,
                                   startColumn,
                                   spData.EReference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 44,
                                   startColumn,
                                   spData.EReference?.Multimeter_Range));
            // Start time, finish time and elapsed time share the last row, + 45, in three adjacent
            // columns. When a value is absent, ?. passes null instead of text.
            data.Add(new NPOIValue(sheetName,
                                   startRow + 45,
                                   startColumn,
                                   spData.StartTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 45,
                                   startColumn + 1,
                                   spData.FinishTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName,
                                   startRow + 45,
                                   startColumn + 2,
                        spData.TestElapsedTime?.ToString()));
            return data;
        }
    }
}
