/*
 * Builds the cell values that fill a pressure-sensor calibration certificate template, as lists of
 * NPOIValue entries addressed by sheet name, row and column. The two info-sheet overrides that
 * call the base start from its cells and add or replace some of them. The result-data override and
 * the two data-sheet overrides build fresh lists. Every method reads the inherited TestData or
 * CalRecord.UUTInfo (or the passed test data) through an `as` cast, so a record of another type
 * adds no cells. The sensor's electric-signal flag decides whether the EMF and raw-reading columns
 * are filled.
 */
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.Helpers;

namespace Cal2.Wpf.Business.ExportData
{
    public class JJG001_2015_ExportData:PressureExportDataBase
    {

        /// <summary>
        /// Returns the base cells plus the settings text of five test items in column 20 (rows 7,
        /// 9, 11, 13, 15) and the appearance-check note at row 7, column 21. If TestData is not
        /// JJG001_2015_TestData, only the base cells come back.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var list = base.GetInfo_CalibrationResultInfo();
            var testData = TestData as JJG001_2015_TestData;
            if (testData!=null)
            {
                list.Add(new NPOIValue(InfoSheetName,7,20,GetCalItemSettingTxt(testData.TestItemOfAppearanceCheckWithCode)));
                var testItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                // Unlike the other items, the appearance check goes through the overload that also
                // takes a fixed key and a true flag.
                list.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(testItemOfAppearanceCheck,"AppearanceCheck",true)));
                list.Add(new NPOIValue(InfoSheetName,11,20,GetCalItemSettingTxt(testData.TestItemOfReadingErrorWithCode)));
                list.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(testData.TestItemOfHysteresisErrorWithCode)));
                list.Add(new NPOIValue(InfoSheetName, 15, 20, GetCalItemSettingTxt(testData.TestItemOfStabilityWithCode)));
                list.Add(new NPOIValue(InfoSheetName, 7, 21, testData.TestItemOfAppearanceCheckWithCode.Note));
            }
            return list;
        }
        

        /// <summary>
        /// Builds a new list rather than extending the base one, with one row per set point
        /// starting at row 3. For example, the third point (i = 2) lands on row 5 with the number 3
        /// in column 23. A null entry is skipped but still uses up its row index, so its row stays
        /// blank.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            var list = new List<NPOIValue>();
            var testData = TestData as JJG001_2015_TestData;
            var uut = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            // Stays false when UUTInfo is not an AtmosphericPressureSensorInfo, so column 25 is
            // then never written.
            var isElectric = false;
            if (uut!=null)
            isElectric = uut.IsElectricSignalData;
            if (testData != null && testData.SetPointResult != null)
            {
                for (int i = 0; i < testData.SetPointResult.Count; i++)
                {
                    int row = 3 + i;
                    var setPointResult = testData.SetPointResult[i];
                    if (setPointResult == null)
                        continue;
                    list.Add(new NPOIValue(InfoSheetName,row,23,i+1));
                    list.Add(new NPOIValue(InfoSheetName, row, 24, setPointResult.AverageRefValueString));
                    if (isElectric)
                    {
                        list.Add(new NPOIValue(InfoSheetName, row, 25, setPointResult.AverageEMFValueOfAscDescAverageString));
                    }
                    list.Add(new NPOIValue(InfoSheetName, row, 26, 
                        setPointResult.AverageValueOfAscDescAverageString));
                    list.Add(new NPOIValue(InfoSheetName, row, 27,setPointResult.AverageReadingErrorString));
                    list.Add(new NPOIValue(InfoSheetName, row, 28, setPointResult.AverageReadingErrorModString));
                }
            }
            return list;
        }
        


        /// <summary>
        /// Takes the base UUT cells, replaces the range and unit cells, and appends transfer
        /// function, output signal, LRV and URV in column 3 at rows 21 to 27. Nothing is changed
        /// when UUTInfo is not an AtmosphericPressureSensorInfo.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var list = base.GetInfo_UUTInfo_UUTIndexInfo();
            var atmosphericPressureSensorInfo = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            if (atmosphericPressureSensorInfo != null)
            {
                // Removing any base cell at the same address before adding keeps exactly one value
                // for (7,3) and for (13,3) in the list.
                list.RemoveAll(v => v.SheetName==InfoSheetName&&v.Row==7&&v.Column==3);
                list.Add(new NPOIValue(InfoSheetName, 7, 3, atmosphericPressureSensorInfo.Range));
                list.RemoveAll(v => v.SheetName == InfoSheetName && v.Row == 13 && v.Column == 3);
                list.Add(new NPOIValue(InfoSheetName, 13, 3, atmosphericPressureSensorInfo.Range.Unit));
                list.Add(new NPOIValue(InfoSheetName, 21, 3, atmosphericPressureSensorInfo.TransferFunction));
                list.Add(new NPOIValue(InfoSheetName, 23, 3, atmosphericPressureSensorInfo.OutputSignal));
                // The null-conditional gives a null value for LRV, URV and unit when OutputSignal
                // is null, so those cells still appear in the list.
                list.Add(new NPOIValue(InfoSheetName, 25, 3, atmosphericPressureSensorInfo.OutputSignal?.LRV));
                list.Add(new NPOIValue(InfoSheetName, 27, 3, atmosphericPressureSensorInfo.OutputSignal?.URV));
                if (atmosphericPressureSensorInfo.IsElectricSignalData)
                {
                  list.Add(new NPOIValue(InfoSheetName, 29, 3, atmosphericPressureSensorInfo.OutputSignal?.Unit));
                }
                else
                {
                    // Non-electric sensors get "/" in the unit cell instead of the output-signal
                    // unit.
                    list.Add(new NPOIValue(InfoSheetName, 29, 3, "/"));
                }
            }
            return list;

    }

        /// <summary>
        /// Fills the test-item sheet from scratch. The formatted tolerance and maximum errors go to
        /// column 1 (rows 2 to 8), item settings and the overall result to column 3, and the
        /// no-pass text to row 2, column 4. A non-matching test data type yields an empty list.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var list = new List<NPOIValue>();
            var testData = testDataBase as JJG001_2015_TestData;

            if (testData != null)
            {
                list.Add(new NPOIValue(sheetName, 2, 1, testData.ToleranceOfReadingStr));
                list.Add(new NPOIValue(sheetName, 4, 1, testData.MaxReadingErrorStr));
                list.Add(new NPOIValue(sheetName, 6, 1, testData.MaxHysteresisErrorStr));
                list.Add(new NPOIValue(sheetName, 8, 1, testData.MaxStabilityValueErrorStr));

                list.Add(new NPOIValue(sheetName, 2, 3, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheckWithCode)));
                var testItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                list.Add(new NPOIValue(sheetName, 4, 3, GetCalItemSettingTxt(testItemOfAppearanceCheck, "AppearanceCheck", true)));
                list.Add(new NPOIValue(sheetName, 6, 3, GetCalItemSettingTxt(testData.TestItemOfReadingErrorWithCode)));
                list.Add(new NPOIValue(sheetName, 8, 3, GetCalItemSettingTxt(testData.TestItemOfHysteresisErrorWithCode)));
                list.Add(new NPOIValue(sheetName, 10, 3, GetCalItemSettingTxt(testData.TestItemOfStabilityWithCode)));
                list.Add(new NPOIValue(sheetName, 14, 3, testData.UUTInfo.ServiceCondition));
                list.Add(new NPOIValue(sheetName, 21, 3, GetCalItemSettingTxt(testData.TestResultWithCode)));
                list.Add(new NPOIValue(sheetName, 2, 4, testData.NoPassContent));
                for (int i = 0; testData.SetPointResult != null && i < testData.SetPointResult.Count; i++)
                {
                    var setPoint = testData.SetPointResult[i];
                    if (setPoint == null)
                        continue;
                }
            }
            return list;
        }

        /// <summary>
        /// Writes two row blocks per set point. The main block starts at row 31 and holds readings,
        /// uncertainty and summary values. The correction block starts at row 64 and holds the
        /// ascending and descending corrections. Null set-point entries are skipped, leaving their
        /// rows empty in both blocks.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var list = new List<NPOIValue>();
            var testData = testDataBase as JJG001_2015_TestData;
            var uut = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            var isElectric = false;
            if (uut != null)
             isElectric = uut.IsElectricSignalData;
            if (testData != null)
            {
                // A null or empty SetPointResult list writes no per-point rows.
                if (testData.SetPointResult != null && testData.SetPointResult.Count > 0)
                {
                    for (int i = 0; i < testData.SetPointResult.Count; i++)
                    {
                        var setPointResult = testData.SetPointResult[i];
                        if (setPointResult == null)
                            continue;
                        var r1 = 31 + i;
                        list.Add(new NPOIValue(sheetName, r1, 0, i + 1));
                        // Column 1 of the main row carries the bound set point of the calibration
                        // point.
                        list.Add(new NPOIValue(sheetName, r1, 1, setPointResult.CalibrationPoint.BindingSetPoint));
                        if (setPointResult.SetPointDataList != null && setPointResult.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < setPointResult.SetPointDataList.Count; j++)
                            {
                                // Each cycle j takes six columns starting at 23 + 6j, pulled back
                                // by 21 for the first two cycles. So j = 0 starts at 2, j = 1 at
                                // 8, j = 2 at 35 and j = 3 at 41. This keeps the summary columns
                                // 14 to 27 between the first two cycles and the rest.
                                var c1 = 23 + 6*j;
                                c1 -= (j < 2 ? 21 : 0);
                                list.Add(new NPOIValue(sheetName, r1, c1, setPointResult.SetPointDataList[j].AscRefValueString));
                                // Raw UUT readings sit at offsets 1 and 4 of the six-column group
                                // and are written only for electric-signal sensors. The offsets
                                // stay reserved either way, so the other columns do not shift.
                                if (isElectric)
                                {

                                list.Add(new NPOIValue(sheetName, r1, 1+ c1, setPointResult.SetPointDataList[j].AscUUTValueString));
                                }
                                list.Add(new NPOIValue(sheetName, r1, 2 + c1, 
                                    setPointResult.SetPointDataList[j].AscUUTActualValueString));
                                list.Add(new NPOIValue(sheetName, r1, 3 + c1, setPointResult.SetPointDataList[j].DescRefValueString));
                                if (isElectric)
                                {

                                list.Add(new NPOIValue(sheetName, r1, 4 + c1, setPointResult.SetPointDataList[j].DescUUTValueString));
                                }
                                list.Add(new NPOIValue(sheetName, r1, 5 + c1, 
                                    setPointResult.SetPointDataList[j].DescUUTActualValueString));
                            }
                        }
                        // Uncertainty cells are written only when both the uncertainty object and
                        // its value are present. Column 80 holds the expanded value divided by K
                        // (for example 0.2 / 2 = 0.1), column 81 holds K and column 82 the
                        // expanded value.
                        if (setPointResult.Uncertainty?.Uncertainty != null)
                        {
                            list.Add(new NPOIValue(sheetName, r1, 80, (setPointResult.Uncertainty.Uncertainty.Value/
                                                                      setPointResult.Uncertainty.K)));
                            list.Add(new NPOIValue(sheetName, r1, 81, setPointResult.Uncertainty.K));
                            list.Add(new NPOIValue(sheetName, r1, 82, (setPointResult.Uncertainty.Uncertainty.Value)));
                            list.Add(new NPOIValue(sheetName, r1, 83, setPointResult.Uncertainty.EUncertaintyString));
                            list.Add(new NPOIValue(sheetName, r1, 84, setPointResult.Uncertainty.UncertaintyValue));
                        }

                        // The correction row uses two columns per cycle starting at column 2. For
                        // example, cycle j = 1 writes its ascending correction to column 4 and its
                        // descending correction to column 5.
                        var r2 = 64 +i;
                        list.Add(new NPOIValue(sheetName, r2, 0, i + 1));
                        list.Add(new NPOIValue(sheetName, r2, 1, setPointResult.CalibrationPoint.BindingSetPoint));
                        if (setPointResult.SetPointDataList != null && setPointResult.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < setPointResult.SetPointDataList.Count; j++)
                            {
                                var c1 = 2*j;

                                list.Add(new NPOIValue(sheetName, r2, 2 + c1, setPointResult.SetPointDataList[j].AscUUTCorrectionValueString));
                                list.Add(new NPOIValue(sheetName, r2, 3 + c1, 
                                    setPointResult.SetPointDataList[j].DescUUTCorrectionValueString));
                                
                            }
                        }

                        // Summary values for the point go to columns 14 to 27 of the main row.
                        // Column 15 is always written as 0, and column 16 is filled only for
                        // electric-signal sensors.
                        list.Add(new NPOIValue(sheetName, r1, 14, setPointResult.AverageRefValueString));
                        list.Add(new NPOIValue(sheetName, r1, 15, 0));
                        if (isElectric)
                        {
                            list.Add(new NPOIValue(sheetName, r1, 16, setPointResult.AverageEMFValueOfAscDescAverageString));
                        }
                        list.Add(new NPOIValue(sheetName, r1, 17,
                             setPointResult.AverageValueOfAscDescAverageString));
                        list.Add(new NPOIValue(sheetName, r1, 18, setPointResult.AltitudeCorrectionString));
                        list.Add(new NPOIValue(sheetName, r1, 19, setPointResult.AscAverageReadingErrorString));
                        list.Add(new NPOIValue(sheetName, r1, 20, setPointResult.DescAverageReadingErrorString));
                        list.Add(new NPOIValue(sheetName, r1, 21, setPointResult.AverageReadingErrorString));
                        list.Add(new NPOIValue(sheetName, r1, 22, setPointResult.MaxofAcsDescAverageReadingErrorString));
                        list.Add(new NPOIValue(sheetName, r1, 23, setPointResult.MaxHysteresisErrorString));
                        list.Add(new NPOIValue(sheetName, r1, 24, setPointResult.LatestCycleAverageReadingErrorString));
                        list.Add(new NPOIValue(sheetName, r1, 25, setPointResult.MaxStabilityErrorString));
                        list.Add(new NPOIValue(sheetName, r1, 26,setPointResult.AverageReadingErrorModString));
                        list.Add(new NPOIValue(sheetName, r1, 27,setPointResult.DUTRepeatabilityString));
                    }
                }
            }
            return list;
        }
    }
}
