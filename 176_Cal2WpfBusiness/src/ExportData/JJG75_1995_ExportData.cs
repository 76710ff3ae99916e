/*
 * Turns a JJG75_1995_TestData record and the record's STDSTCInfo into lists of NPOIValue cell
 * entries (sheet, row, column, value), each extending a base-class section with its own fixed cell
 * positions. Most overrides first take the base list, cast the test data and, if the cast fails,
 * return the base list unchanged; the config-info override instead builds its list from scratch.
 * GetData_TestDataInfo walks the set points and their round-trip groups. Each point gets an
 * 8-column band and each group a 110-row block, and the ascending and descending readings go to
 * GetData_TestDataSinglePointInfo. GroupBinding carries state between those two: the loop sets it
 * before each helper call, and the helper writes it into a ┊-separated summary string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.SpreadSheet.CertificateTemplate;

namespace Cal2.Wpf.Business.ExportData{
    public class JJG75_1995_ExportData : TemperatureExportDataBase, ITelveria{
        /// <summary>
        /// Holds the group string of the round-trip entry being exported; GetData_TestDataInfo sets
        /// it just before calling GetData_TestDataSinglePointInfo, which reads it when building its
        /// summary string, so the set must come before the call.
        /// </summary>
        public string GroupBinding{
            get{ return this._GroupBinding; }
            set{ this._GroupBinding = value; }
        }

        /// <summary>
        /// Adds accuracy, graduation and diameter cells in column 3 to the base UUT index cells,
        /// only when the record's UUT info is an STDSTCInfo.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo(){
            var data = base.GetInfo_UUTInfo_UUTIndexInfo();
            var uutInfo = CalRecord.UUTInfo as STDSTCInfo;
            if (uutInfo != null){
                // A RegularLevel accuracy is written as its value followed by a localized suffix;
                // any other type is written as the Accuracy object itself. Row 15 receives the raw
                // Accuracy.Value in both cases.
                if (uutInfo.Accuracy.Type == TemperatureAccuracyType.RegularLevel){
                    data.Add(new NPOIValue(InfoSheetName, 13, 3, string.Format("{0}{1}", uutInfo.Accuracy.Value, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL1"))));
                }
                else{data.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.Accuracy));}
                data.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfo.Accuracy.Value));
                data.Add(new NPOIValue(InfoSheetName, 17, 3, uutInfo.Graduation));
                data.Add(new NPOIValue(InfoSheetName, 19, 3, uutInfo.TCDiameter));
            }

            return data;
        }

        /// <summary>
        /// Does not call the base method, so the returned list holds only these six column-15
        /// cells, on odd rows 3 to 15.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo(){
            var data = new List<NPOIValue>();
            var testData = this.TestData as JJG75_1995_TestData;
            data.Add(new NPOIValue(InfoSheetName, 3, 15, testData.SetPointUnitString));
            data.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            data.Add(new NPOIValue(InfoSheetName, 9, 15, (testData.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            data.Add(new NPOIValue(InfoSheetName, 11, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Groups));
            data.Add(new NPOIValue(InfoSheetName, 13, 15, testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            data.Add(new NPOIValue(InfoSheetName, 15, 15, testData.TestItemOfIndicator.SetPointDatas.Count));
            return data;
        }

        /// <summary>
        /// Lays out result settings in column 39 and their notes in column 40 on every second row
        /// (7, 9, 11, 13, 15), then a column of reading-error, stability and hysteresis values
        /// starting at row 17.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo(){
            var data = base.GetInfo_CalibrationResultInfo();
            var testData = this.TestData as JJG75_1995_TestData;
            if (testData != null){
                int row = 7, col = 39;
                data.Add(new NPOIValue(InfoSheetName, row, col, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                data.Add(new NPOIValue(InfoSheetName, row + 2, col, GetCalItemSettingTxt(testData.TestItemOfElectrodeDiameter)));
                data.Add(new NPOIValue(InfoSheetName, row + 4, col, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                data.Add(new NPOIValue(InfoSheetName, row + 6, col, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfStability)));
                data.Add(new NPOIValue(InfoSheetName, row + 8, col, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));

                data.Add(new NPOIValue(InfoSheetName, row, col + 1, testData.TestItemOfAppearanceCheck.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 2, col + 1, testData.TestItemOfElectrodeDiameter.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 4, col + 1, testData.TestItemOfIndicator.TestItemOfReadingError.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 6, col + 1, testData.TestItemOfIndicator.TestItemOfStability.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 8, col + 1, testData.TestItemOfIndicator.TestItemOfHysteresisError.Note));

                // With row reset to 15, the first value lands on row 17, just below the hysteresis
                // setting text written at row 7 + 8 = 15, and the last on row 32.
                row = 15;
                data.Add(new NPOIValue(InfoSheetName, row + 2, col, testData.TestItemOfIndicator.TestItemOfReadingError.Zinc.CertifiedValueString));
                data.Add(new NPOIValue(InfoSheetName, row + 3, col, testData.TestItemOfIndicator.TestItemOfReadingError.Zinc.AllowableValueString));
                data.Add(new NPOIValue(InfoSheetName, row + 4, col, testData.TestItemOfIndicator.TestItemOfReadingError.Aluminum.CertifiedValueString));
                data.Add(new NPOIValue(InfoSheetName, row + 5, col, testData.TestItemOfIndicator.TestItemOfReadingError.Aluminum.AllowableValueString));
                data.Add(new NPOIValue(InfoSheetName, row + 6, col, testData.TestItemOfIndicator.TestItemOfReadingError.Antimony.CertifiedValueString));
                data.Add(new NPOIValue(InfoSheetName, row + 7, col, testData.TestItemOfIndicator.TestItemOfReadingError.Antimony.AllowableValueString));
                data.Add(new NPOIValue(InfoSheetName, row + 8, col, testData.TestItemOfIndicator.TestItemOfReadingError.Copper.CertifiedValueString));
                data.Add(new NPOIValue(InfoSheetName, row + 9, col, testData.TestItemOfIndicator.TestItemOfReadingError.Copper.AllowableValueString));
                data.Add(new NPOIValue(InfoSheetName, row + 10, col, testData.TestItemOfIndicator.TestItemOfReadingError.a));
                data.Add(new NPOIValue(InfoSheetName, row + 11, col, testData.TestItemOfIndicator.TestItemOfReadingError.b));
                data.Add(new NPOIValue(InfoSheetName, row + 12, col, testData.TestItemOfIndicator.TestItemOfReadingError.c));
                data.Add(new NPOIValue(InfoSheetName, row + 13, col, testData.TestItemOfIndicator.LastCopperPointValuestr));
                data.Add(new NPOIValue(InfoSheetName, row + 14, col, testData.TestItemOfIndicator.TestItemOfStability.Tolerance.BindingString));
                data.Add(new NPOIValue(InfoSheetName, row + 15, col, testData.TestItemOfIndicator.TestItemOfStability.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, row + 16, col, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, row + 17, col, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
            }

            return data;
        }

        /// <summary>
        /// Writes one row per set point from row 3 (set point in column 43, average in column 44),
        /// then, when the reading-error certified values are complete, a conversion table in
        /// columns 45 and 46 that starts on the same row 3.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData(){
            var data = base.GetInfo_CalibrationResultData();
            var testData = this.TestData as JJG75_1995_TestData;
            if (testData is null) return data;
            int row = 3, col = 43;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++){
                STDSTCSetPointDataFinalResult sPFinalResultBase = testData.TestItemOfIndicator.SetPointDatas[i] as STDSTCSetPointDataFinalResult;
                // The loop stops at the first set point that is not an
                // STDSTCSetPointDataFinalResult, so entries after it are not written even if they
                // would match.
                if (sPFinalResultBase is null) break;

                data.Add(new NPOIValue(InfoSheetName, row + i, col, sPFinalResultBase.CalibrationPoint.BindingSetPoint));
                data.Add(new NPOIValue(InfoSheetName, row + i, col + 1, sPFinalResultBase.AverageString));
            }

            col = 45;
            if (testData.TestItemOfIndicator.TestItemOfReadingError.IsCertifiedValueComplete){
                // The converter is built only from the four certified values, which is why the
                // whole table is skipped unless IsCertifiedValueComplete holds.
                var standardTechnicalIndicator = new STCTechnicalIndicator();
                standardTechnicalIndicator.Copper = testData.TestItemOfIndicator.TestItemOfReadingError.Copper.CertifiedValue;
                standardTechnicalIndicator.Aluminum = testData.TestItemOfIndicator.TestItemOfReadingError.Aluminum.CertifiedValue;
                standardTechnicalIndicator.Antimony = testData.TestItemOfIndicator.TestItemOfReadingError.Antimony.CertifiedValue;
                standardTechnicalIndicator.Zinc = testData.TestItemOfIndicator.TestItemOfReadingError.Zinc.CertifiedValue;
                var converter = new Cal2.MetrologyBase.Temperatures.Conversions.STC_S_Converter(standardTechnicalIndicator, 0.0000001);

                // Eleven rows with temperatures 100 * i + 300: i = 0 gives 300, i = 5 gives 800, i
                // = 10 gives 1300; each row pairs the temperature with converter.TtoE of it.
                for (int i = 0; i < 11; i++){
                    double temperature = 100 * i + 300;
                    double Val_E = converter.TtoE(temperature);
                    data.Add(new NPOIValue(InfoSheetName, row + i, col, temperature));
                    data.Add(new NPOIValue(InfoSheetName, row + i, col + 1, Val_E));
                }
            }

            return data;
        }

        /// <summary>
        /// Adds to the base item-info cells a column of values in column 2 (rows 2 to 17) and
        /// setting texts in column 6 (rows 2 to 6); GetData_TestDataInfo later fills rows 18 and 19
        /// of column 2 on the same sheet.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName){
            var data = base.GetData_TestItemInfo(testDataBase, sheetName);
            var testData = testDataBase as JJG75_1995_TestData;
            if (testData != null){
                data.Add(new NPOIValue(sheetName, 2, 2, testData.TestItemOfIndicator.TestItemOfReadingError.Zinc.CertifiedValueString));
                data.Add(new NPOIValue(sheetName, 3, 2, testData.TestItemOfIndicator.TestItemOfReadingError.Zinc.AllowableValueString));
                data.Add(new NPOIValue(sheetName, 4, 2, testData.TestItemOfIndicator.TestItemOfReadingError.Aluminum.CertifiedValueString));
                data.Add(new NPOIValue(sheetName, 5, 2, testData.TestItemOfIndicator.TestItemOfReadingError.Aluminum.AllowableValueString));
                data.Add(new NPOIValue(sheetName, 6, 2, testData.TestItemOfIndicator.TestItemOfReadingError.Antimony.CertifiedValueString));
                data.Add(new NPOIValue(sheetName, 7, 2, testData.TestItemOfIndicator.TestItemOfReadingError.Antimony.AllowableValueString));
                data.Add(new NPOIValue(sheetName, 8, 2, testData.TestItemOfIndicator.TestItemOfReadingError.Copper.CertifiedValueString));
                data.Add(new NPOIValue(sheetName, 9, 2, testData.TestItemOfIndicator.TestItemOfReadingError.Copper.AllowableValueString));
                data.Add(new NPOIValue(sheetName, 10, 2, testData.TestItemOfIndicator.TestItemOfReadingError.a));
                data.Add(new NPOIValue(sheetName, 11, 2, testData.TestItemOfIndicator.TestItemOfReadingError.b));
                data.Add(new NPOIValue(sheetName, 12, 2, testData.TestItemOfIndicator.TestItemOfReadingError.c));
                data.Add(new NPOIValue(sheetName, 13, 2, testData.TestItemOfIndicator.LastCopperPointValuestr));
                data.Add(new NPOIValue(sheetName, 14, 2, testData.TestItemOfIndicator.TestItemOfStability.Tolerance.BindingString));
                data.Add(new NPOIValue(sheetName, 15, 2, testData.TestItemOfIndicator.TestItemOfStability.ErrorStr));
                data.Add(new NPOIValue(sheetName, 16, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                data.Add(new NPOIValue(sheetName, 17, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));

                data.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                data.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(testData.TestItemOfElectrodeDiameter)));
                data.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                data.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));
                data.Add(new NPOIValue(sheetName, 6, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
            }

            return data;
        }

        /// <summary>
        /// Lays out each set point in an 8-column band starting at column 5 + 8 * i (point 0 at
        /// column 5, point 1 at 13), with values in that column and units in the next one, and
        /// nests every round-trip group of that point in a 110-row block below.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName){
            var data = base.GetData_TestDataInfo(testDataBase, sheetName);
            var testData = testDataBase as JJG75_1995_TestData;
            if (testData is null) return data;

            // Stays -1 until a point with a non-null Uncertainty is seen; afterwards it indexes
            // the point with the largest Uncertainty.Value so far.
            int imaxUncertaintyPointIndex = -1;

            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++){
                STDSTCSetPointDataFinalResult sPFinalResultBase = testData.TestItemOfIndicator.SetPointDatas[i] as STDSTCSetPointDataFinalResult;
                // As in the result-data loop, the first set point of another type ends the loop,
                // and later points are neither laid out nor counted for the maximum uncertainty.
                if (sPFinalResultBase == null) break;
                int startRow = 31;
                int startColumn = 5 + 8 * i;
                // The unit header at row 26, column 7 is shared by all points, so only the first
                // point writes it.
                if (i == 0)
                    data.Add(new NPOIValue(sheetName, startRow - 5, 7, sPFinalResultBase.TemperatureSetPoint.Unit));

                data.Add(new NPOIValue(sheetName, startRow - 3, startColumn, sPFinalResultBase.CalibrationPoint.BindingSetPoint));
                data.Add(new NPOIValue(sheetName, startRow, startColumn, sPFinalResultBase.AverageString));
                data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sPFinalResultBase.ToleranceOfMaxReadingError.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sPFinalResultBase.ToleranceOfDifference.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sPFinalResultBase.DifferenceString));
                data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sPFinalResultBase.ToleranceOfHysteresisError.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sPFinalResultBase.HysteresisErrorStr));
                // A point counts as passed only when Passed has a value and it is true; null and
                // false both give UnPass.
                CalibrationRecordTestItemStatus status = !sPFinalResultBase.Passed.HasValue || !sPFinalResultBase.Passed.Value ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, GetCalItemSettingTxt(status, "Conclusion", true)));
                if (sPFinalResultBase.Uncertainty != null){
                    data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, sPFinalResultBase.UncertaintyString));
                    data.Add(new NPOIValue(sheetName, startRow + 7, startColumn + 1, sPFinalResultBase.Uncertainty.Uncertainty.Unit));
                    data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, sPFinalResultBase.Uncertainty.K));
                    data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, "U=" + sPFinalResultBase.UncertaintyString + sPFinalResultBase.Uncertainty.Uncertainty.Unit.ToString() + " , k=" + sPFinalResultBase.Uncertainty.K.ToString()));
                    // The comparison is strict, so when two points tie on uncertainty value the
                    // earlier one stays selected.
                    if (imaxUncertaintyPointIndex == -1){
                        imaxUncertaintyPointIndex = i;
                    }
                    else if (testData.TestItemOfIndicator.SetPointDatas[imaxUncertaintyPointIndex].Uncertainty.Uncertainty.Value < sPFinalResultBase.Uncertainty.Uncertainty.Value){
                        //若当前点的不确定度较大则保存记录
                        imaxUncertaintyPointIndex = i;
                    }
                }

                // Moves to the unit column of this point's band; column 5 + 8 * i + 1, e.g. 6 for
                // the first point.
                startColumn += 1;
                data.Add(new NPOIValue(sheetName, startRow, startColumn, (sPFinalResultBase.TestData as TemperatureTestData).DUTOutputSingalUnitString));
                data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sPFinalResultBase.MaxDifferenceUnitStr));
                data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sPFinalResultBase.MaxDifferenceUnitStr));
                data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sPFinalResultBase.MaxDifferenceUnitStr));
                data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sPFinalResultBase.MaxHysteresisErrorUnitStr));
                data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sPFinalResultBase.MaxHysteresisErrorUnitStr));

                // Each round-trip group j takes a block starting at row 62 + 110 * j (62, 172, 282
                // ...) in the same column band as its set point.
                for (int j = 0; j < sPFinalResultBase.RoundTripSetPointData.Count; j++){
                    STDSTCRoundTripSetPointData sp = sPFinalResultBase.RoundTripSetPointData[j] as STDSTCRoundTripSetPointData;
                    if (sp == null) break;
                    // Must run before the two helper calls below, which copy GroupBinding into the
                    // summary string of each half.
                    this.GroupBinding = sp.GroupBindingString;
                    int startRowRoundTrip = 62 + 110 * j;
                    int startColumnRoundTrip = 5 + 8 * i;
                    // Like the point-level unit header, the group's unit header (row 54 for j = 0)
                    // is written only by the first set point.
                    if (i == 0)
                        data.Add(new NPOIValue(sheetName, startRowRoundTrip - 8, 7, sp.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, startRowRoundTrip - 6, startColumnRoundTrip, sp.CalibrationPoint.BindingSetPoint));
                    // The ascending half fills the band's first four columns and the descending
                    // half the next four, so 5 + 8 * i holds both halves side by side.
                    this.GetData_TestDataSinglePointInfo(data, sp.AscSetPointData, sheetName, startRowRoundTrip, startColumnRoundTrip);
                    this.GetData_TestDataSinglePointInfo(data, sp.DescSetPointData, sheetName, startRowRoundTrip, startColumnRoundTrip + 4);

                    // Moves to the same row the helper uses for its reference block (62 + 47 = 109
                    // for j = 0); the helper leaves offsets 15 to 17 of that block unwritten, and
                    // these three rows fill them, e.g. rows 124 to 126.
                    startRowRoundTrip += 47;
                    data.Add(new NPOIValue(sheetName, 15 + startRowRoundTrip, startColumnRoundTrip, sp.ToleranceOfMaxReadingError.BindingString));
                    data.Add(new NPOIValue(sheetName, 15 + startRowRoundTrip, startColumnRoundTrip + 2, testData.DUTOutputSingalUnitString));

                    data.Add(new NPOIValue(sheetName, 16 + startRowRoundTrip, startColumnRoundTrip, sp.ToleranceOfHysteresisError.BindingString));
                    data.Add(new NPOIValue(sheetName, 16 + startRowRoundTrip, startColumnRoundTrip + 2, testData.DUTOutputSingalUnitString));

                    data.Add(new NPOIValue(sheetName, 17 + startRowRoundTrip, startColumnRoundTrip, sp.HysteresisErrorStr));
                    data.Add(new NPOIValue(sheetName, 17 + startRowRoundTrip, startColumnRoundTrip + 2, testData.DUTOutputSingalUnitString));
                }
            }

            //获取最大不确定度点
            if (imaxUncertaintyPointIndex != -1){
                // The selected point's uncertainty, unit and k go to rows 18 and 19, just below
                // the item-info values written in column 2.
                data.Add(new NPOIValue(sheetName, 18, 2, testData.TestItemOfIndicator.SetPointDatas[imaxUncertaintyPointIndex].UncertaintyString));
                data.Add(new NPOIValue(sheetName, 18, 3, testData.TestItemOfIndicator.SetPointDatas[imaxUncertaintyPointIndex].Uncertainty.Uncertainty.Unit));

                data.Add(new NPOIValue(sheetName, 19, 2, testData.TestItemOfIndicator.SetPointDatas[imaxUncertaintyPointIndex].Uncertainty.K));
            }

            // IndexingPoints[0] is read for the unit headers, so this block runs only when the
            // list holds at least one entry.
            if (testData.IndexingPoints != null && testData.IndexingPoints.Count > 0){
                data.Add(new NPOIValue(sheetName, 1, 17, testData.IndexingPoints[0].Unit));
                data.Add(new NPOIValue(sheetName, 1, 18, testData.IndexingPoints[0].EUnit));
                data.Add(new NPOIValue(sheetName, 1, 19, testData.IndexingPoints[0].Unit));
                // One row per indexing point from row 2, in columns 17 to 19, under the unit
                // headers written from the first entry on row 1.
                for (int i = 0; i < testData.IndexingPoints.Count; i++){
                    data.Add(new NPOIValue(sheetName, 2 + i, 17, testData.IndexingPoints[i].SetPoint));
                    data.Add(new NPOIValue(sheetName, 2 + i, 18, testData.IndexingPoints[i].BindingString));
                    data.Add(new NPOIValue(sheetName, 2 + i, 19, testData.IndexingPoints[i].CorrectionValueString));
                }
            }

            return data;
        }

        /// <summary>
        /// Writes one half (ascending or descending) of a round-trip group, and does nothing when
        /// sPBase is not an STDSTCSetPointData. It returns the same list it was given, after
        /// appending to it. Offsets from startRow: 0 headers, 1 onward UUT readings, 21 UUT
        /// averages, 24 headers, 25 onward reference readings, 45 reference averages; then a second
        /// block from startRow + 47.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn){
            var point = sPBase as STDSTCSetPointData;
            if (point is null) return data;
            data.Add(new NPOIValue(sheetName, startRow, startColumn, point.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 1, ((TemperatureTestData)point.TestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 3, point.TemperatureSetPoint.Unit));
            // UUTElectricityData and CoolEndUUTTemperatureData are indexed by the same i, so they
            // are read as long as UUTData, one row each.
            for (int i = 0; i < point.UUTData.Count; i++){
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, point.UUTData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 1, point.UUTElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 3, point.CoolEndUUTTemperatureData[i].BindingString));
            }

            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, point.UUTAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 1, point.UUTElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 3, point.CoolEndUUTTemperatureString));

            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, point.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 1, point.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 2, point.Reference?.ElectricUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 3, point.TemperatureSetPoint.Unit));
            // RefTemperatureData, RefElectricityData and CoolEndRefTemperatureData are read with
            // RefData's index, one row per reading in four columns.
            for (int i = 0; i < point.RefData.Count; i++){
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn, point.RefData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 1, point.RefTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 2, point.RefElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 3, point.CoolEndRefTemperatureData[i].BindingString));
            }

            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, point.RefAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 1, point.RefTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2, point.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 3, point.CoolEndRefTemperatureString));

            // Starts the second block 47 rows down; with a group block at row 62 this is row 109,
            // where the caller also writes its offsets 15 to 17.
            startRow += 47;
            data.Add(new NPOIValue(sheetName, startRow, startColumn, point.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, point.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, point.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, point.RefDCValueString));
            // Writes a per-temperature unit such as "<E unit>/<set point unit>" only when the
            // nominal reference value string is non-empty; otherwise the cell gets an empty
            // string.
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 2, (string.IsNullOrEmpty(point.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", point.NominalRefEValueUnitString, point.TemperatureSetPoint.Unit))));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, point.Reference?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, point.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, point.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, point.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, point.Reference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, point.EReference == null ? "" : point.EReference.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, point.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, point.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, point.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 1, point.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, point.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, point.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn, point.DeltaString_e));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 2, ((TemperatureTestData)point.TestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn, point.eString));
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn + 2, ((TemperatureTestData)point.TestData).DUTOutputSingalUnitString));
            // A TemperatureGauge reference takes RefCorrectionValue; every other reference type
            // takes ERefCorrectionValue.
            data.Add(new NPOIValue(sheetName, startRow + 18, startColumn, point.ReferenceType == TSetPointReferenceType.TemperatureGauge ? point.RefCorrectionValue : point.ERefCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 18, startColumn + 2, point.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 19, startColumn, point.EUUTCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 19, startColumn + 2, ((TemperatureTestData)point.TestData).DUTOutputSingalUnitString));

            // Builds reserv1 as ┊-separated fields, each followed by its own ┊, so the string ends
            // in ┊. Without a technical indicator it holds three fields, set point value, group
            // and electrical resolution, e.g. "500┊G┊0.001┊"; with one it holds eleven.
            var uutInfo = CalRecord.UUTInfo as STDSTCInfo;
            var technicalIndicator = point.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as STCTechnicalIndicator;
            string reserv1 = string.Empty;
            reserv1 += point.TemperatureSetPoint.Value.ToString() + '┊';
            reserv1 += this.GroupBinding + '┊';
            reserv1 += uutInfo.ElectricalResolution.ToString() + '┊';
            if (technicalIndicator != null){
                reserv1 += technicalIndicator.DecimalDigits.ToString() + '┊';
                reserv1 += technicalIndicator.TDecimalDigits.ToString() + '┊';
                // Uncertainty and its k go through ReturnZero, so a missing value appears as 0.000
                // instead of an empty field between separators.
                reserv1 += ReturnZero(technicalIndicator.Uncertainty) + '┊';
                reserv1 += ReturnZero(technicalIndicator.KofUncertainty.ToString()) + '┊';
                reserv1 += technicalIndicator.Zinc.ToString() + '┊';
                reserv1 += technicalIndicator.Aluminum.ToString() + '┊';
                reserv1 += technicalIndicator.Antimony.ToString() + '┊';
                reserv1 += technicalIndicator.Copper.ToString() + '┊';
            }

            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn, reserv1));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, point.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn, point.Reference?.Model));
            data.Add(new NPOIValue(sheetName, startRow + 23, startColumn, point.Reference?.CalDate));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, point.Reference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 25, startColumn, point.Reference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, startRow + 26, startColumn, point.Reference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName, startRow + 27, startColumn, point.Reference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName, startRow + 28, startColumn, point.Reference?.Multimeter_Range));

            data.Add(new NPOIValue(sheetName, startRow + 29, startColumn, point.EReference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 30, startColumn, point.EReference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 31, startColumn, point.EReference?.Model));
            data.Add(new NPOIValue(sheetName, startRow + 32, startColumn, point.EReference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 33, startColumn, point.EReference?.CalDate));
            data.Add(new NPOIValue(sheetName, startRow + 34, startColumn, point.EReference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 35, startColumn, point.EReference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 36, startColumn, point.EReference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, startRow + 37, startColumn, point.EReference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName, startRow + 38, startColumn, point.EReference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName, startRow + 39, startColumn, point.EReference?.Multimeter_Range));

            // Start, finish and elapsed time share row 40 in three adjacent columns; each stays
            // null when the nullable value is absent.
            data.Add(new NPOIValue(sheetName, startRow + 40, startColumn, point.StartTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 40, startColumn + 1, point.FinishTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 40, startColumn + 2, point.TestElapsedTime?.ToString()));

            return data;
        }

        /// <summary>
        /// Returns "0.000" for null or empty input and the input unchanged otherwise.
        /// </summary>
        private string ReturnZero(string value){
            if (value == null || value == ""){
                return "0.000";
            }
            else{
                return value;
            }
        }

        /// <summary>
        /// Adds cover-page results for the as-left or as-found data chosen by isAsLeft. The
        /// indicator-error entry takes its text from the stability item, and the repeatability
        /// entry from the data-difference item.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft){
            var data = base.GetCoverResultInfo(isAsLeft);
            var testData = this.GetTestData(isAsLeft) as JJG75_1995_TestData;
            if (testData != null){
                data.AddRange(this.GetCoverParamResult(CoverResultItem.INDICATOR_ERROR,
                    testData.TestItemOfIndicator.TestItemOfStability.ErrorStr,
                    isAsLeft, null));
                // The hysteresis result is added only for round-trip test data.
                if (testData.IsRoundTrip){
                    data.AddRange(this.GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR,
                        testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr,
                        isAsLeft, null));
                }

                data.AddRange(this.GetCoverParamResult(CoverResultItem.REPEATABILITY_ERROR,
                    testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr,
                    isAsLeft, null));
            }

            return data;
        }

        /// <summary>
        /// Starts empty, so a summary string built before any round-trip loop has set it holds an
        /// empty group field.
        /// </summary>
        private string _GroupBinding = "";
    }
}
