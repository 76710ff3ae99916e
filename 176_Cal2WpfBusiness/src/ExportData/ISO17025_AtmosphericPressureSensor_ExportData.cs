/*
 * Fills certificate template cells for an atmospheric pressure sensor calibration by overriding
 * the export hooks of PressureExportDataBase. Each hook returns a list of NPOIValue entries, each
 * naming a sheet, a row, a column and a value. The hooks read the shared CalRecord, TestData and
 * InfoSheetName from the base class, and GetCoverResultInfo also uses the cover list the base
 * builds. Values are written only when the test data is JJG001_2015_TestData or the UUT info is
 * AtmosphericPressureSensorInfo; otherwise the cells tied to those types are skipped. The UUT's
 * IsElectricSignalData flag decides whether the electrical reading columns are filled.
 */
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase;
using System.Collections.Generic;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Cal2.Pressure.ISO17025导出数据
    /// </summary>
    public class ISO17025_AtmosphericPressureSensor_ExportData : PressureExportDataBase, ITelveria
    {
        /// <summary>
        /// 得到页面的数据
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var result = new List<NPOIValue>();
            // The as-cast yields null for other UUT info types, so this whole block is skipped and
            // only the cycle count below can still be written.
            var uut=CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            if (uut != null)
            {
                result.Add(new NPOIValue(InfoSheetName, 3, 3, uut.SensorType));
                result.Add(new NPOIValue(InfoSheetName, 5, 3, uut.Range));
                // The Down and Up ends of the range get their own P cells, in addition to the
                // whole range at row 5.
                result.Add(new NPOIValue(InfoSheetName, 7, 3, uut.Range.Down.P));
                result.Add(new NPOIValue(InfoSheetName, 9, 3, uut.Range.Up.P));
                result.Add(new NPOIValue(InfoSheetName, 11, 3, uut.Range.Unit));
                result.Add(new NPOIValue(InfoSheetName, 13, 3, uut.Accuracy));
                result.Add(new NPOIValue(InfoSheetName, 15, 3, uut.OutputSignal));
                // Null-conditional access means a missing OutputSignal produces null cell values
                // instead of an exception.
                result.Add(new NPOIValue(InfoSheetName, 17, 3, uut.OutputSignal?.LRV));
                result.Add(new NPOIValue(InfoSheetName, 19, 3, uut.OutputSignal?.URV));
                result.Add(new NPOIValue(InfoSheetName, 21, 3, uut.OutputSignal?.Unit));

                result.Add(new NPOIValue(InfoSheetName, 23, 3, uut.TransferFunction));
                result.Add(new NPOIValue(InfoSheetName, 25, 3, uut.Resolution));
            }
            // Checked separately from the UUT cast, so the cycle count at row 67 is written for
            // any UUT info type.
            if (TestData != null && TestData.Profile != null)
            {
                result.Add(new NPOIValue(InfoSheetName, 67, 3, TestData.Profile.Cycles));
            }
            return result;
        }

        /// <summary>
        /// 得到页面的数据
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Writes no calibration result info cells for this sensor type.
            return new List<NPOIValue>();
        }

        /// <summary>
        /// 得到页面的数据
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            var result = new List<NPOIValue>();
            var data = TestData as JJG001_2015_TestData;
            var uut = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            bool isElectricSignalData = false;
            if (uut != null)
            {
                isElectricSignalData = uut.IsElectricSignalData;
            }
            // As in GetData_TestDataInfo, a missing SetPointResult writes no rows.
            if (data != null && data.SetPointResult != null)
            {
                for (int i = 0; i < data.SetPointResult.Count; i++)
                {
                    // Row follows the set-point index, so index 0 goes to row 3 and index 4 to row
                    // 7. A null entry is skipped but still uses up its row, which keeps later rows
                    // aligned with their index.
                    int row = 3 + i;

                    var setResult = data.SetPointResult[i];
                    if (setResult == null) continue;
                    // Column 23 holds the 1-based set-point number.
                    result.Add(new NPOIValue(InfoSheetName, row, 23, i + 1));
                    result.Add(new NPOIValue(InfoSheetName, row, 24, setResult.AverageRefValueString));
                    // Column 25 stays empty for sensors without an electric signal.
                    if (isElectricSignalData)
                    {
                        result.Add(new NPOIValue(InfoSheetName, row, 25, setResult.AverageEMFValueOfAscDescAverageString));
                    }
                    result.Add(new NPOIValue(InfoSheetName, row, 26, setResult.AverageValueOfAscDescAverageString));
                    result.Add(new NPOIValue(InfoSheetName, row, 27, setResult.AverageReadingErrorString));
                    result.Add(new NPOIValue(InfoSheetName, row, 28, setResult.AverageReadingErrorModString));
                }
            }
            return result;
        }

        /// <summary>
        /// 得到Sheet的数据
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var result = new List<NPOIValue>();

            // Writes the summary block at the top of the sheet: maximum error at rows 2 and 4 of
            // column 1, and the test result at row 2, column 3.
            var data = testDataBase as JJG001_2015_TestData;
            if (data != null)
            {
                //最大误差
                result.Add(new NPOIValue(sheetName, 2, 1, data.MaxReadingErrorStr));
                result.Add(new NPOIValue(sheetName, 4, 1, data.MaxReadingErrorPercentStr));
                result.Add(new NPOIValue(sheetName, 2, 3, data.TestResult));
            }
            return result;
        }

        /// <summary>
        /// 得到Sheet的数据
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var result = new List<NPOIValue>();
            var data = testDataBase as JJG001_2015_TestData;
            // Uses the same electric-signal check as GetInfo_CalibrationResultData, so both sheets
            // leave the same columns empty.
            var uut = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
            bool isElectricSignalData = false;
            if (uut != null)
            {
                isElectricSignalData = uut.IsElectricSignalData;
            }
            if (data != null)
            {
                if (data.SetPointResult != null && data.SetPointResult.Count > 0)
                {
                    for (int SetPointIndex = 0; SetPointIndex < data.SetPointResult.Count; SetPointIndex++)
                    {
                        var SetPoint = data.SetPointResult[SetPointIndex];

                        if (SetPoint == null) continue;
                        // The upper table starts at row 31. A null set point is skipped but keeps
                        // its row position, so index 2 still lands on row 33.
                        int Row = 31 + SetPointIndex;

                        result.Add(new NPOIValue(sheetName, Row, 0, SetPointIndex + 1));
                        result.Add(new NPOIValue(sheetName, Row, 1, SetPoint.CalibrationPoint.BindingSetPoint));
                        if (SetPoint.SetPointDataList != null && SetPoint.SetPointDataList.Count > 0)
                        {
                            for (int SetPointDataIndex = 0; SetPointDataIndex < SetPoint.SetPointDataList.Count; SetPointDataIndex++)
                            {
                                // Each data point takes six adjacent columns. Offsets 0 to 2 hold
                                // the ascending reference, UUT and actual values, and offsets 3 to
                                // 5 hold the descending ones.
                                int increaseColumn = 2 * 3;
                                int columnIndex = 23 + increaseColumn * SetPointDataIndex;

                                // Columns use a six-wide stride starting at 23, but the first two
                                // data points are pulled back by 21 and the later ones by 6. Index 0 lands at column 2,
                                // index 1 at column 8, index 2 at column 29 and index 3 at column
                                // 35. This leaves columns 14 to 25 free for the result block and
                                // 59 to 62 for uncertainty.
                                columnIndex = columnIndex - (SetPointDataIndex < 2 ? 21 : 6);

                                result.Add(new NPOIValue(sheetName, Row, columnIndex, SetPoint.SetPointDataList[SetPointDataIndex].AscRefValueString));
                                // Offsets 1 and 4 hold the raw UUT readings and are left empty
                                // unless the sensor has an electric signal.
                                if (isElectricSignalData)
                                {
                                    result.Add(new NPOIValue(sheetName, Row, 1 + columnIndex, SetPoint.SetPointDataList[SetPointDataIndex].AscUUTValueString));
                                }
                                result.Add(new NPOIValue(sheetName, Row, 2 + columnIndex, SetPoint.SetPointDataList[SetPointDataIndex].AscUUTActualValueString));
                                result.Add(new NPOIValue(sheetName, Row, 3 + columnIndex, SetPoint.SetPointDataList[SetPointDataIndex].DescRefValueString));
                                if (isElectricSignalData)
                                {
                                    result.Add(new NPOIValue(sheetName, Row, 4 + columnIndex, SetPoint.SetPointDataList[SetPointDataIndex].DescUUTValueString));
                                }
                                result.Add(new NPOIValue(sheetName, Row, 5 + columnIndex, SetPoint.SetPointDataList[SetPointDataIndex].DescUUTActualValueString));

                            }
                        }
                        // Skipped when either the uncertainty object or its value is null, which
                        // leaves columns 59 to 62 empty on that row.
                        if (SetPoint.Uncertainty?.Uncertainty != null)
                        {
                            // Column 59 gets the expanded uncertainty divided by K. For example,
                            // 0.2 with K = 2 writes 0.1 here, 2 in column 60 and 0.2 in column 61.
                            result.Add(new NPOIValue(sheetName, Row, 59, SetPoint.Uncertainty.Uncertainty.Value / SetPoint.Uncertainty.K));
                            result.Add(new NPOIValue(sheetName, Row, 60, SetPoint.Uncertainty.K));
                            result.Add(new NPOIValue(sheetName, Row, 61, SetPoint.Uncertainty.Uncertainty.Value));
                            result.Add(new NPOIValue(sheetName, Row, 62, SetPoint.Uncertainty.EUncertaintyString));
                        }

                        //下部分数据
                        int Row2 = Row + 33;
                        // The lower table repeats the set-point number and binding set point, so
                        // its rows can be read on their own.
                        result.Add(new NPOIValue(sheetName, Row2, 0, SetPointIndex + 1));
                        result.Add(new NPOIValue(sheetName, Row2, 1, SetPoint.CalibrationPoint.BindingSetPoint));
                        if (SetPoint.SetPointDataList != null && SetPoint.SetPointDataList.Count > 0)
                        {
                            for (int SetPointDataIndex = 0; SetPointDataIndex < SetPoint.SetPointDataList.Count; SetPointDataIndex++)
                            {
                                // Each data point takes two columns, ascending and then descending
                                // correction. Point 0 uses columns 2 and 3, and point 1 uses
                                // columns 4 and 5.
                                int columnIndex = 2 * SetPointDataIndex;

                                result.Add(new NPOIValue(sheetName, Row2, 2 + columnIndex, SetPoint.SetPointDataList[SetPointDataIndex].AscUUTCorrectionValueString));
                                result.Add(new NPOIValue(sheetName, Row2, 3 + columnIndex, SetPoint.SetPointDataList[SetPointDataIndex].DescUUTCorrectionValueString));
                            }
                        }
                        //结果

                        result.Add(new NPOIValue(sheetName, Row, 14, SetPoint.AverageRefValueString));
                        // Column 15 is always written as the literal 0.
                        result.Add(new NPOIValue(sheetName, Row, 15, 0));
                        if (isElectricSignalData)
                        {
                            // Column 16 is written only for electric-signal sensors, matching the
                            // skipped offsets in the data columns.
                            result.Add(new NPOIValue(sheetName, Row, 16, SetPoint.AverageEMFValueOfAscDescAverageString));
                        }
                        result.Add(new NPOIValue(sheetName, Row, 17, SetPoint.AverageValueOfAscDescAverageString));
                        // The tolerance comes from the whole test data, not from the set point, so
                        // every set-point row gets the same value.
                        result.Add(new NPOIValue(sheetName, Row, 18, ConvertToStringWithoutUnit(data.ToleranceOfReadingStr)));
                        result.Add(new NPOIValue(sheetName, Row, 19, SetPoint.AscAverageReadingErrorString));
                        result.Add(new NPOIValue(sheetName, Row, 20, SetPoint.DescAverageReadingErrorString));
                        result.Add(new NPOIValue(sheetName, Row, 21, SetPoint.MaxReadingErrorString));
                        result.Add(new NPOIValue(sheetName, Row, 22, SetPoint.MaxReadingErrorPercentString));
                        result.Add(new NPOIValue(sheetName, Row, 23, SetPoint.TARString));
                        result.Add(new NPOIValue(sheetName, Row, 24, SetPoint.CalibrationState));
                        result.Add(new NPOIValue(sheetName, Row, 25, SetPoint.DUTRepeatabilityString));
                    }
                }
            }
            return result;
        }


        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            // Starts from the cover cells the base class builds. If the test data returned for
            // isAsLeft is not JJG001_2015_TestData, that list is returned unchanged.
            var list = base.GetCoverResultInfo(isAsLeft);
            var testData = GetTestData(isAsLeft) as JJG001_2015_TestData;
            if (testData != null)
            {
                // Adds the indicator error item, taking its value from the maximum reading error
                // in percent form.
                list.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, testData.MaxReadingErrorPercentStr, isAsLeft, null));                
            }
            return list;
        }      
    }
}
