/*
 * Builds the list of cell values that fill a spreadsheet certificate template for one temperature
 * calibration record. Each override starts from the base class's list, or a new one, then appends
 * NPOIValue entries. Each entry names a sheet, a row, a column and a value. These are read from
 * the record's UUT info, its test data and its per-set-point results. The info-sheet methods write
 * fixed summary cells. GetData_TestDataInfo walks every set point and every round trip inside it,
 * placing blocks at computed offsets and passing each ascending and descending reading set to
 * GetData_TestDataSinglePointInfo. The MaxUncertaintyString property carries the largest
 * uncertainty seen so far between points of that walk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Certificate export for JJG1409_2013_TestData. It adds rows and columns specific to this test
    /// data to the generic temperature export. Most methods return the base list untouched when the
    /// test data is not of that type.
    /// </summary>
    public class JJF1409_2013_ExportData : TemperatureExportDataBase
    {
        public string MaxUncertaintyString
        {
            get;
            set;
        }
        /// <summary>
        /// Adds the thermometer's sub-type, accuracy and resolution to column 3 of the info sheet,
        /// at rows 13, 15 and 17. When UUTInfo is not a ThermometerInfo, the base list is returned
        /// with nothing added.
        /// </summary>
        protected override List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> retVal = base.GetInfo_UUTInfo_UUTIndexInfo();
            var monitoringMethod = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.ThermometerInfo;
            if (monitoringMethod != null)
            {
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                    13,
                    3,
                    monitoringMethod.SubUUTType));
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                    15,
                    3,
                    monitoringMethod.Accuracy));
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                    17,
                    3,
                    monitoringMethod.Resolution.ToString()));
            }
            return retVal;
        }

        /// <summary>
        /// Builds a new list rather than extending the base one. It writes the configuration
        /// summary into column 15 of the info sheet, on odd rows 3 to 15. The values are the
        /// set-point unit, cycles, point division method, groups, down-trip groups and the number
        /// of set points, in that order.
        /// </summary>
        protected override List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> retVal = new List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue>();
            var testData = TestData as DomainModel.Calibration.TestData.Temperatures.JJG1409_2013_TestData;
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                3,
                15,
                testData.SetPointUnitString));
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                7,
                15,
                testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                9,
                15,
                (testData.Profile as Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                11,
                15,
                testData.TestItemOfIndicator.CalibrationItemProfile.Groups));
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                13,
                15,
                testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                15,
                15,
                testData.TestItemOfIndicator.SetPointDatas.Count));
            return retVal;
        }


        /// <summary>
        /// Appends the per-test-item summary to the info sheet, starting from column 39. Rows 5 to
        /// 8 get each item's setting text in column 39 and its note in column 40. The items are
        /// appearance check, reading error, hysteresis error and data difference. Rows 21 to 26
        /// hold each error string followed by its tolerance.
        /// </summary>
        protected override List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> retVal = base.GetInfo_CalibrationResultInfo();
            var testData = TestData as DomainModel.Calibration.TestData.Temperatures.JJG1409_2013_TestData;
            if (testData == null) return retVal;
            // With startRow 3, the offsets +2 to +5 place the four test items on rows 5, 6, 7 and
            // 8.
            int startRow = 3;
            int startColumn = 39;
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                startRow + 2,
                startColumn,
                GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                startRow + 3,
                startColumn,
                GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                startRow + 4,
                startColumn,
                GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                startRow + 5,
                startColumn,
                GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));

            // The notes go in the column next to the setting text, on the same rows, so each
            // item's setting and note stay side by side.
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                startRow + 2,
                startColumn + 1,
                testData.TestItemOfAppearanceCheck.Note));
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                startRow + 3,
                startColumn + 1,
                testData.TestItemOfIndicator.TestItemOfReadingError.Note));
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                startRow + 4,
                startColumn + 1,
                testData.TestItemOfIndicator.TestItemOfHysteresisError.Note));
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                startRow + 5,
                startColumn + 1,
                testData.TestItemOfIndicator.TestItemOfDataDifference.Note));

            // Reset so that the error/tolerance pairs begin at row 21. Reading error goes on rows
            // 21–22, hysteresis on 23–24 and data difference on 25–26, each error row above its
            // tolerance row.
            startRow = 19;
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                startRow + 2,
                startColumn,
                testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                startRow + 3,
                startColumn,
                testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                startRow + 4,
                startColumn,
                testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                startRow + 5,
                startColumn,
                testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                startRow + 6,
                startColumn,
                testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                startRow + 7,
                startColumn,
                testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
            return retVal;
        }

        /// <summary>
        /// Lists one row per set point, starting at row 3 in columns 43 and 44: the calibration
        /// point and its maximum reading error. Set point i goes on row 3 + i, so the third point
        /// (i = 2) lands on row 5.
        /// </summary>
        protected override List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> GetInfo_CalibrationResultData()
        {
            var retVal = base.GetInfo_CalibrationResultData();
            var testData = TestData as DomainModel.Calibration.TestData.Temperatures.JJG1409_2013_TestData;
            if (testData == null) return retVal;
            int startRow = 3;
            int startColumn = 43;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                var result = testData.TestItemOfIndicator.SetPointDatas[i] as DomainModel.Calibration.SetPointData.Temperatures.SurfaceThermometerSetPointDataFinalResult;
                // The loop stops at the first set point that is not a
                // SurfaceThermometerSetPointDataFinalResult. Points after it are not written, even
                // if they have the right type.
                if (result == null)
                {
                    break;
                }
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                    startRow + i,
                    startColumn,
                    result.CalibrationPoint.BindingSetPoint));
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName,
                    startRow + i,
                    startColumn + 1,
                    result.MaxReadingErrorStr));
            }
            return retVal;
        }

        /// <summary>
        /// Fills the test-item block of the given data sheet. Column 2, rows 2 to 7, holds error
        /// and tolerance pairs for reading error, hysteresis error and data difference. Column 6,
        /// rows 2 to 5, holds the setting text of the appearance check and those three items. Other
        /// test data types get only the base entries.
        /// </summary>
        protected override List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> GetData_TestItemInfo(Cal2.DomainModel.Calibration.TestData.TestDataBase testDataBase, string sheetName)
        {
            var retval = base.GetData_TestItemInfo(testDataBase, sheetName);
            var testData = testDataBase as DomainModel.Calibration.TestData.Temperatures.JJG1409_2013_TestData;
            if (testData != null)
            {
                retval.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    2,
                    2,
                    testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                retval.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    3,
                    2,
                    testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                retval.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    4,
                    2,
                    testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                retval.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    5,
                    2,
                    testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                retval.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    6,
                    2,
                    testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                retval.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    7,
                    2,
                    testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));

                // The setting-text column has four rows, not three, because the appearance check
                // has a setting but no error or tolerance pair.
                retval.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    2,
                    6,
                    GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                retval.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    3,
                    6,
                    GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                retval.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    4,
                    6,
                    GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                retval.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    5,
                    6,
                    GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));
            }
            return retval;
        }

        /// <summary>
        /// Writes the detailed per-set-point data. Each set point i owns an 8-column band starting
        /// at column 5 + 8·i. Rows 28 to 41 of that band hold the point's summary, uncertainty and
        /// conclusion. Below that, for each round trip j, a block of rows starts at 62 + 85·j. Its
        /// ascending readings use the band's first column and its descending readings are offset by
        /// four columns. It also tracks the largest uncertainty across points in
        /// MaxUncertaintyString and writes it to rows 8–9.
        /// </summary>
        protected override List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> GetData_TestDataInfo(Cal2.DomainModel.Calibration.TestData.TestDataBase testDataBase, string sheetName)
        {
            var retVal = base.GetData_TestDataInfo(testDataBase, sheetName);

            var testData = testDataBase as DomainModel.Calibration.TestData.Temperatures.JJG1409_2013_TestData;
            if (testData == null) return retVal;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                var result = testData.TestItemOfIndicator.SetPointDatas[i] as DomainModel.Calibration.SetPointData.Temperatures.SurfaceThermometerSetPointDataFinalResult;
                // As in the other set-point loops, the first element of an unexpected type ends
                // the walk for all later set points.
                if (result == null)
                {
                    break;
                }
                // Example: for the second set point (i = 1) the band starts at column 13. Its
                // calibration point goes on row 28, and its average, tolerances, differences and
                // errors go on rows 31 to 37 of that column.
                int startRow = 31;
                int startColumn = 5 + 8 * i;
                // The temperature unit header at row 26, column 7 is shared by all points, so only
                // the first point writes it.
                if (i == 0)
                    retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                        startRow - 5,
                        7,
                        result.TemperatureSetPoint.Unit));
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    startRow - 3,
                    startColumn,
                    result.CalibrationPoint.BindingSetPoint));
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    startRow,
                    startColumn,
                    result.AverageString));
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    startRow + 1,
                    startColumn,
                    result.ToleranceOfDifference.BindingString));
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    startRow + 2,
                    startColumn,
                    result.DifferenceString));
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    startRow + 3,
                    startColumn,
                    result.ToleranceOfMaxReadingError.BindingString));
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    startRow + 4,
                    startColumn,
                    result.MaxReadingErrorStr));
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    startRow + 5,
                    startColumn,
                    result.ToleranceOfHysteresisError.BindingString));
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    startRow + 6,
                    startColumn,
                    result.HysteresisErrorStr));
                // The uncertainty rows (38 to 41) and the pass/fail conclusion are written only
                // for points that carry an uncertainty. Points without one leave those cells unset
                // and do not take part in the maximum.
                if (result.Uncertainty != null)
                {
                    retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    startRow + 7,
                    startColumn,
                    result.UncertaintyString));
                    retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    startRow + 7,
                    startColumn+1,
                    result.Uncertainty.Uncertainty.Unit));
                    retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    startRow + 8,
                    startColumn,
                    result.Uncertainty.K));
                    // Row 40 gets a combined text built from value, unit and coverage factor. For
                    // example, value "0.3", unit "X" and k = 2 give "U=0.3X , k=2".
                    retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    startRow + 9,
                    startColumn,
                    "U=" + result.UncertaintyString + result.Uncertainty.Uncertainty.Unit.ToString() + " , k=" + result.Uncertainty.K.ToString()));
                    // A missing Passed value is treated the same as false, so a point that has not
                    // been judged is reported as UnPass.
                    var status = (result.Passed.HasValue == false || result.Passed.Value == false ?
                    Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass : Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass);
                    retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    startRow + 10,
                    startColumn,
                    GetCalItemSettingTxt(status, "Conclusion", true)));
                    // The first point with an uncertainty always sets the maximum. Its value, unit
                    // and k go on row 8 (columns 2–3) and row 9 (column 2).
                    if (MaxUncertaintyString == null)
                    {
                        MaxUncertaintyString = result.UncertaintyString;
                        retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                            8,
                            2,
                            MaxUncertaintyString));
                        retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                            8,
                            3,
                            result.Uncertainty.Uncertainty.Unit));
                        retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                            9,
                            2,
                            result.Uncertainty.K));
                    }
                    else
                    {
                        // Later points replace the maximum only when their parsed value is
                        // strictly greater. The same three cells are then appended again with the
                        // new value, unit and k. Equal values keep the earlier point.
                        if (Convert.ToDouble(MaxUncertaintyString)<Convert.ToDouble(result.UncertaintyString))
                        {
                            MaxUncertaintyString = result.UncertaintyString;
                            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                            8,
                            2,
                            MaxUncertaintyString));
                
                            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                                8,
                                3,
                                result.Uncertainty.Uncertainty.Unit));
                            retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                                9,
                                2,
                                result.Uncertainty.K));
                        }
                        
                    }
                }
                // From here on, startColumn points one column to the right of the values, where
                // the matching unit labels for rows 31 to 37 are written.
                startColumn += 1;
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    startRow,
                    startColumn,
                    result.TemperatureSetPoint.Unit));
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                   startRow + 1,
                    startColumn,
                    result.MaxDifferenceUnitStr));
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                   startRow + 2,
                   startColumn,
                   result.MaxDifferenceUnitStr));
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                   startRow + 3,
                    startColumn,
                    result.TemperatureSetPoint.Unit));
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                   startRow + 4,
                    startColumn,
                    result.TemperatureSetPoint.Unit));
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                   startRow + 5,
                   startColumn,
                   result.TemperatureSetPoint.Unit));
                retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                   startRow + 6,
                    startColumn,
                    result.TemperatureSetPoint.Unit));
                // Walks the round-trip readings of this set point, again stopping at the first
                // element that is not a SurfaceThermometerRoundTripSetPointData.
                for (int j = 0; j < result.RoundTripSetPointData.Count; j++)
                {
                    var setPoint = result.RoundTripSetPointData[j] as DomainModel.Calibration.SetPointData.Temperatures.SurfaceThermometerRoundTripSetPointData;
                    if (setPoint == null)
                    {
                        break;
                    }
                    // The row is recomputed from j and the column from i because startRow and
                    // startColumn were changed by the summary code above. Example: round trip j =
                    // 1 of point i = 1 starts at row 147 and column 13, its descending block at
                    // column 17, and its calibration point on row 141.
                    startRow = 62 + 85 * j;
                    startColumn = 5 + 8 * i;
                    // The round trip's unit header at column 7, eight rows above its block, is
                    // shared by all set points, so only the first point writes it.
                    if (i == 0)
                        retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                            startRow - 8,
                            7,
                            setPoint.TemperatureSetPoint.Unit));
                    retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                        startRow - 6,
                        startColumn,
                        setPoint.CalibrationPoint.BindingSetPoint));
                    // The helper gets startRow by value. Its own +47 shift does not carry over, so
                    // the caller adds the same 47 below to reach the rows beneath the
                    // reference-device details.
                    GetData_TestDataSinglePointInfo(retVal, setPoint.AscSetPointData, sheetName, startRow, startColumn);
                    GetData_TestDataSinglePointInfo(retVal, setPoint.DescSetPointData, sheetName, startRow, startColumn + 4);
                    // After the shift, the round trip's maximum reading error, hysteresis
                    // tolerance and hysteresis error land 12, 14 and 15 rows further down. For j =
                    // 0 that is rows 121, 123 and 124, each with its unit two columns to the
                    // right.
                    startRow += 47;
                    retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                        12 + startRow,
                        startColumn,
                        setPoint.MaxReadingErrorStr));
                    retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                        12 + startRow,
                        startColumn + 2,
                        setPoint.TemperatureSetPoint.Unit));
                    retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                        14 + startRow,
                        startColumn,
                        setPoint.ToleranceOfHysteresisError.BindingString));
                    retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                        14 + startRow,
                        startColumn + 2,
                        setPoint.TemperatureSetPoint.Unit));
                    retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                        15 + startRow,
                        startColumn,
                        setPoint.HysteresisErrorStr));
                    retVal.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                        15 + startRow,
                        startColumn + 2,
                        setPoint.TemperatureSetPoint.Unit));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Writes one direction's readings into a column, starting at startRow. The layout is a
        /// unit header, the UUT readings, the UUT average at +21, another unit header at +24, the
        /// reference readings and the reference average at +45. A details section 47 rows down
        /// covers the reference device, the nominal and measured reference values, the computed
        /// temperatures and corrections, and the test start, finish and elapsed times. Entries go
        /// into the given list, which is also returned. Data that is not a
        /// SurfaceThermometerSetPointData adds nothing.
        /// </summary>
        protected List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> GetData_TestDataSinglePointInfo(List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> data,DomainModel.Calibration.SetPointData.Temperatures.TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            var sPData_t = sPBase as DomainModel.Calibration.SetPointData.Temperatures.SurfaceThermometerSetPointData;
            if (sPData_t == null) return data;
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                startRow,
                startColumn,
                sPData_t.TemperatureSetPoint.Unit));

            // Reading i goes on row startRow + 1 + i. Twenty readings fill rows +1 to +20, just
            // above the average at +21; more readings would reach the average row.
            for (int i = 0; i < sPData_t.UUTData.Count; i++)
            {
                data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    startRow+1 + i,
                    startColumn,
                    sPData_t.UUTData[i].BindingString));
            }
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                startRow+21,
                startColumn,
                sPData_t.UUTAverageString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                24+startRow,
                startColumn,
                sPData_t.TemperatureSetPoint.Unit));
            // Reference readings start at +25, so twenty of them fill rows +25 to +44, ending just
            // above the reference average at +45.
            for (int i = 0; i < sPData_t.RefData.Count; i++)
            {
                data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                    startRow + 25 + i,
                    startColumn,
                    sPData_t.RefData[i].BindingString));
            }
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                startRow + 45,
                startColumn,
                sPData_t.RefAverageString));
            // Moves to the details section. Example: a block starting at row 62 writes its
            // reference device name at row 109 and its test times at row 126.
            startRow += 47;
            // Reference may be null. The null-conditional operator then passes null as the cell
            // value instead of throwing, and the same holds for the other Reference fields below.
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                startRow,
                startColumn,
                sPData_t.Reference?.DeviceName));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                startRow + 1,
                startColumn,
                sPData_t.NominalRefEValueString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                startRow + 1,
                startColumn + 2,
                sPData_t.NominalRefEValueUnitString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                startRow + 2,
                startColumn,
                sPData_t.RefDCValueString));
            // The ratio unit label is built as "<nominal unit>/<temperature unit>", and only when
            // a nominal reference value exists. Otherwise the cell gets an empty string.
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                startRow + 2,
                startColumn + 2,
               (string.IsNullOrEmpty(sPData_t.NominalRefEValueString) == true ?
                    string.Empty :
                    string.Format("{0}/{1}",
                        sPData_t.NominalRefEValueUnitString,
                        sPData_t.TemperatureSetPoint.Unit))));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
               startRow + 3,
               startColumn,
               sPData_t.Reference?.TempSensorGraduation));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
              startRow + 4,
              startColumn,
              sPData_t.Reference?.TempGrade));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
              startRow + 5,
              startColumn,
              sPData_t.Reference?.DeviceNo));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
              startRow + 6,
              startColumn,
              sPData_t.Reference?.CertNo));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
              startRow + 7,
              startColumn,
              sPData_t.Reference?.DueDate));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                startRow + 8,
                startColumn,
                sPData_t.RealTemperatureString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                startRow + 8,
                startColumn + 2,
                sPData_t.TemperatureSetPoint.Unit));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                startRow + 9,
                startColumn,
                sPData_t.RealTemperatureDeviationString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
               startRow + 9,
               startColumn + 1,
               sPData_t.RealTemperatureCorrectionValueString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
               startRow + 9,
               startColumn + 2,
               sPData_t.TemperatureSetPoint.Unit));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                startRow + 10,
                startColumn,
                sPData_t.ToleranceValue.BindingString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
              startRow + 10,
              startColumn + 2,
              sPData_t.TemperatureSetPoint.Unit));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
               startRow + 11,
               startColumn,
               sPData_t.Delta_tString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
               startRow + 11,
               startColumn + 2,
               sPData_t.TemperatureSetPoint.Unit));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
              startRow + 13,
              startColumn,
              sPData_t.Corrected_tString));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
              startRow + 13,
              startColumn + 2,
              sPData_t.TemperatureSetPoint.Unit));
            // Row +14 and row +15 of the details section are not written here. The reference
            // correction and its unit follow at +16.
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                startRow + 16,
                startColumn,
                sPData_t.RefCorrectionValue));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                startRow + 16,
                startColumn + 2,
                sPData_t.RefDataUnitString));
            // The start, finish and elapsed-time cells share row +17. Each may be null, and then
            // the cell value is null rather than text.
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                startRow + 17,
                startColumn,
                sPData_t.StartTestDate?.ToString()));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                startRow + 17,
                startColumn + 1,
                sPData_t.FinishTestDate?.ToString()));
            data.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(sheetName,
                startRow + 17,
                startColumn + 2,
                sPData_t.TestElapsedTime?.ToString()));
            return data;
        }

        /// <summary>
        /// Prefers the conclusion text configured for the certificate's result. Only when that text
        /// is null or empty does it build one from the localized qualified or unqualified string,
        /// followed by the fixed marker "#RID16#". Any status other than Pass or UnPass keeps the
        /// empty or null text as returned.
        /// </summary>
        protected override string GetConclusionDescription()
        {
            string conclusion = GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", false);
            if (string.IsNullOrEmpty(conclusion))
            {
                if (Certificate.CertResult == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass)
                {
                    string desc = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S");
                    string magExt = "#RID16#";
                    // The marker is appended straight after the localized text with no separator,
                    // so the result is the description followed directly by the marker.
                    conclusion = string.Format("{0}{1}", desc, magExt);
                }
                else if (Certificate.CertResult == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass)
                {
                    string desc = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S");
                    string magExt = "#RID16#";
                    conclusion = string.Format("{0}{1}",
                        desc, magExt);
                }
                else
                {
                }
            }
            return conclusion;
        }
    }
}
