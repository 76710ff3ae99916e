/*
 * Builds the list of spreadsheet cells for a certificate template from a calibration record whose
 * test data is JJG272_2024_TestData. Each cell is an NPOIValue naming a sheet, row, column and
 * value. Each override first takes the list the base class builds, then adds cells only when the
 * test data or UUT info casts to the expected type; otherwise the base list comes back unchanged.
 * GetData_TestDataInfo writes four blocks of rows starting at fixed rows 30, 40, 76 and 93. It
 * also copies each set point's average barometric error into a second table, whose cells come from
 * TryFindBarometricErrorAddress and the static pressure-to-cell mapping.
 */
namespace Cal2.Wpf.Business.ExportData
{
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
    using Cal2.SpreadSheet.CertificateTemplate;
    using System.Collections.Generic;

    /// <summary>
    /// Only the certificate layout for this test type lives here; the shared pressure cells come
    /// from PressureExportDataBase.
    /// </summary>
    public class JJG272_2024_ExportData : PressureExportDataBase
    {
        // pressure,row,col
        private static readonly int[,] BarometricError_Address_Mapping = new int[,]
        {
            { 1060, 40, 27 }, { 760, 40, 31 },
            { 1050, 41, 27 }, { 750, 41, 31 },
            { 1040, 42, 27 }, { 740, 42, 31 },
            { 1030, 43, 27 }, { 730, 43, 31 },
            { 1020, 44, 27 }, { 720, 44, 31 },
            { 1010, 45, 27 }, { 710, 45, 31 },
            { 1000, 46, 27 }, { 700, 46, 31 },
            { 990, 47, 27 }, { 690, 47, 31 },
            { 980, 48, 27 }, { 680, 48, 31 },
            { 970, 49, 27 }, { 670, 49, 31 },
            { 960, 50, 27 }, { 660, 50, 31 },
            { 950, 51, 27 }, { 650, 51, 31 },
            { 940, 52, 27 }, { 640, 52, 31 },
            { 930, 53, 27 }, { 630, 53, 31 },
            { 920, 54, 27 }, { 620, 54, 31 },
            { 910, 55, 27 }, { 610, 55, 31 },
            { 900, 56, 27 }, { 600, 56, 31 },
            { 890, 57, 27 }, { 590, 57, 31 },
            { 880, 58, 27 }, { 580, 58, 31 },
            { 870, 59, 27 }, { 570, 59, 31 },
            { 860, 60, 27 }, { 560, 60, 31 },
            { 850, 61, 27 }, { 550, 61, 31 },
            { 840, 62, 27 }, { 540, 62, 31 },
            { 830, 63, 27 }, { 530, 63, 31 },
            { 820, 64, 27 }, { 520, 64, 31 },
            { 810, 65, 27 }, { 510, 65, 31 },
            { 800, 66, 27 }, { 500, 66, 31 },
            { 790, 67, 27 },
            { 780, 68, 27 },
            { 770, 69, 27 },
        };

        /// <summary>
        /// Adds the result-summary cells on the info sheet: setting texts and value strings in
        /// column 20 at rows 7 to 21, and the notes of the appearance and other checks in column 21
        /// next to their rows 9 and 11.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // The base cells come first, so these additions follow them in the returned list.
            var rst = base.GetInfo_CalibrationResultInfo();

            // When TestData is some other type the cast gives null and only the base cells are
            // returned.
            var any = this.TestData as JJG272_2024_TestData;
            if (any != null)
            {
                rst.Add(new NPOIValue(InfoSheetName, 7, 20, this.GetCalItemSettingTxt(any.TestResultWithCode)));
                rst.Add(new NPOIValue(InfoSheetName, 9, 20, this.GetCalItemSettingTxt(any.TestItemOfAppearanceCheckWithCode)));
                rst.Add(new NPOIValue(InfoSheetName, 11, 20, this.GetCalItemSettingTxt(any.TestItemOfOtherCheckWithCode)));

                rst.Add(new NPOIValue(InfoSheetName, 13, 20, this.GetCalItemSettingTxt(any.TestItemOfTemperatureCoefficientWithCode)));
                // Row 15 carries the temperature coefficient string under its setting text at row
                // 13; row 21 does the same for the supplementary correction value under row 19.
                rst.Add(new NPOIValue(InfoSheetName, 15, 20, any.TemperatureCoefficientString));

                rst.Add(new NPOIValue(InfoSheetName, 17, 20, this.GetCalItemSettingTxt(any.TestItemOfBarometricErrorWithCode)));
                rst.Add(new NPOIValue(InfoSheetName, 19, 20, this.GetCalItemSettingTxt(any.TestItemOfSupplementaryCorrectionValueWithCode)));
                rst.Add(new NPOIValue(InfoSheetName, 21, 20, any.SupplementaryCorrectionValueString));

                rst.Add(new NPOIValue(InfoSheetName, 9, 21, any.TestItemOfAppearanceCheckWithCode.Note));
                rst.Add(new NPOIValue(InfoSheetName, 11, 21, any.TestItemOfOtherCheckWithCode.Note));
            }

            return rst;
        }

        /// <summary>
        /// Overrides two UUT cells with the pressure gauge's range and its unit when the UUT info
        /// is a PressureGaugeInfo.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var rst = base.GetInfo_UUTInfo_UUTIndexInfo();

            var range = this.CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo;
            if (range != null)
            {
                // Removing any base value for the same sheet, row and column before adding keeps a
                // single value per cell. Adding first would make RemoveAll delete the new value as
                // well.
                rst.RemoveAll(v => (v.SheetName == InfoSheetName) && (v.Row == 7) && (v.Column == 3));
                rst.Add(new NPOIValue(InfoSheetName, 7, 3, range.Range));

                rst.RemoveAll(v => (v.SheetName == InfoSheetName) && (v.Row == 13) && (v.Column == 3));
                // Row 13 gets only the unit part of the range written to row 7.
                rst.Add(new NPOIValue(InfoSheetName, 13, 3, range.Range.Unit));
            }

            return rst;
        }

        /// <summary>
        /// Writes the item settings of the three JJG272 test items into columns 1, 4 and 7 of the
        /// given sheet, with their values in the odd rows below each setting.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var rst = base.GetData_TestItemInfo(testDataBase, sheetName);

            var _testData = testDataBase as JJG272_2024_TestData;
            if (_testData != null)
            {
                rst.Add(new NPOIValue(sheetName, 1, 1, this.GetCalItemSettingTxt(_testData.TestItemOfTemperatureCoefficientWithCode)));
                rst.Add(new NPOIValue(sheetName, 3, 1, _testData.TemperatureCoefficientString));
                // The temperature and pressure differences are written only when a temperature
                // coefficient result exists; the setting and coefficient string above them are
                // written either way.
                if (_testData.TemperatureCoefficientResult != null)
                {
                    rst.Add(new NPOIValue(sheetName, 5, 1, _testData.TemperatureCoefficientResult.TemperatureDifferenceString));
                    rst.Add(new NPOIValue(sheetName, 7, 1, _testData.TemperatureCoefficientResult.PressureDifferenceString));
                }

                rst.Add(new NPOIValue(sheetName, 1, 4, this.GetCalItemSettingTxt(_testData.TestItemOfBarometricErrorWithCode)));

                rst.Add(new NPOIValue(sheetName, 1, 7, this.GetCalItemSettingTxt(_testData.TestItemOfSupplementaryCorrectionValueWithCode)));
                rst.Add(new NPOIValue(sheetName, 3, 7, _testData.SupplementaryCorrectionValueString));
            }

            return rst;
        }

        /// <summary>
        /// Appends the measurement tables for one test data object to the base cells, each block
        /// guarded by its own null check so any block may be absent.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var rst = base.GetData_TestDataInfo(testDataBase, sheetName);

            var _testData = testDataBase as JJG272_2024_TestData;
            if (_testData != null)
            {
                // First block: one row per temperature-coefficient point from row 30, in list
                // order.
                if (_testData.TemperatureCoefficientResult != null && _testData.TemperatureCoefficientResult.SetPointDataList != null)
                {
                    // Both counters start at -1 and are incremented before use, so the first point
                    // lands on row 30 and its first value in column 0. The third point goes to row
                    // 32, with columns 0 to 7.
                    var number = -1;
                    var startRow = 30;
                    foreach (var point in _testData.TemperatureCoefficientResult.SetPointDataList)
                    {
                        number++;
                        var row = startRow + number;
                        var column = -1;
                        // Row,Column,Value
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.SequenceNumber));
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.CalibrationPoint.BindingSetPoint));
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.RefIndicationString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.RefCorrectionString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.RefValueString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.TemperatureValueString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.DUTIndicationString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.BarometricErrorString));
                    }
                }

                // Second block: one row per set point from row 40, taking only CycleData1 of each
                // point. Columns 0 to 17 alternate ascending and descending readings of the same
                // quantity, and columns 18 to 23 hold the averages and the middle zero-based
                // error.
                if (_testData.SetPointResult != null)
                {
                    var number = -1;
                    var startRow = 40;
                    foreach (var point in _testData.SetPointResult)
                    {
                        var cycleData = point.CycleData1;
                        number++;
                        var row = startRow + number;
                        var column = -1;
                        // Row,Column,Value
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.SequenceNumber));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.CalibrationPoint.BindingSetPoint));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.AscSetPointData.RefIndicationString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.DescSetPointData.RefIndicationString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.AscSetPointData.RefCorrectionString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.DescSetPointData.RefCorrectionString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.AscSetPointData.RefValueString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.DescSetPointData.RefValueString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.AscSetPointData.TemperatureValueString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.DescSetPointData.TemperatureValueString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.AscSetPointData.DUTIndicationString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.DescSetPointData.DUTIndicationString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.AscSetPointData.TemperatureCoefficientCorrectionString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.DescSetPointData.TemperatureCoefficientCorrectionString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.AscSetPointData.DUTValueString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.DescSetPointData.DUTValueString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.AscSetPointData.BarometricErrorString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.DescSetPointData.BarometricErrorString));

                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.AverageBarometricErrorString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.BarometricErrorCorrectionString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.AverageRefValueString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.AverageDUTValueString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.AverageTemperatureValueString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, cycleData.MiddleZeroBasedErrorString));
                        // The uncertainty cells go in fixed columns 34 to 37, so they stay in
                        // place however many columns precede them. They are skipped when there is
                        // no uncertainty value.
                        if (point.Uncertainty?.Uncertainty != null)
                        {
                            // Column 34 holds the expanded uncertainty divided by K. For example,
                            // 0.3 with K of 2 gives 0.15, and columns 35 and 36 then hold 2 and
                            // 0.3.
                            rst.Add(new NPOIValue(sheetName, row, 34, point.Uncertainty.Uncertainty.Value / point.Uncertainty.K));
                            rst.Add(new NPOIValue(sheetName, row, 35, point.Uncertainty.K));
                            rst.Add(new NPOIValue(sheetName, row, 36, point.Uncertainty.Uncertainty.Value));
                            rst.Add(new NPOIValue(sheetName, row, 37, point.Uncertainty.EUncertaintyString));
                        }

                        // The cast truncates toward zero, so a set point of 1000.0 becomes 1000
                        // and is found at row 46, column 27. A set point of 999.9 becomes 999,
                        // which has no entry, so nothing is written for it.
                        int target = (int)cycleData.SetPoint;
                        // The out arguments reuse row and column. This leaves the loop unaffected
                        // because each iteration recomputes both before using them. The cell uses
                        // the column found, and the post-increment only changes the variable
                        // afterwards.
                        if (this.TryFindBarometricErrorAddress(target, out row, out column))
                            rst.Add(new NPOIValue(sheetName, row, column++, cycleData.AverageBarometricErrorString));
                    }
                }

                // Third block: one row per supplementary-correction point from row 76, filling
                // columns 0 to 10 in list order.
                if (_testData.SupplementaryCorrectionValueResult != null && _testData.SupplementaryCorrectionValueResult.SetPointDataList != null)
                {
                    var number = -1;
                    var startRow = 76;
                    foreach (var point in _testData.SupplementaryCorrectionValueResult.SetPointDataList)
                    {
                        number++;
                        var row = startRow + number;
                        var column = -1;
                        // Row,Column,Value
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.SequenceNumber));
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.CalibrationPoint.BindingSetPoint));
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.RefIndicationString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.RefCorrectionString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.RefValueString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.TemperatureValueString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.DUTIndicationString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.TemperatureCoefficientCorrectionString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.BarometricCorrectionString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.SupplementaryDUTValueString));
                        rst.Add(new NPOIValue(sheetName, row, ++column, point.SupplementaryCorrectionBarometricErrorString));
                    }
                }

                // Fourth block: ascending readings run down from row 93 and descending readings
                // follow below them in reverse point order, so the 2n rows read up then back down.
                if (_testData.SetPointResult != null)
                {
                    var number = -1;
                    var startRow = 93;
                    int pointCount = _testData.SetPointResult.Count;
                    foreach (var point in _testData.SetPointResult)
                    {
                        var cycleData = point.CycleData1;
                        number++;
                        var upRow = startRow + number;
                        var column = -1;
                        // With 3 points, the ascending rows are 93, 94 and 95, and the descending
                        // rows for points 0, 1 and 2 are 98, 97 and 96.
                        var downRow = startRow + pointCount * 2 - number - 1;
                        // Row,Column,Value
                        rst.Add(new NPOIValue(sheetName, upRow, ++column, cycleData.SequenceNumber));
                        // The sequence number in the lower half goes to upRow plus the point
                        // count, not to downRow. For 3 points, the first point's sequence number 1
                        // puts 4 on row 96 while its descending readings go to row 98.
                        rst.Add(new NPOIValue(sheetName, upRow + pointCount, column, cycleData.SequenceNumber + pointCount));
                        rst.Add(new NPOIValue(sheetName, upRow, ++column, cycleData.CalibrationPoint.BindingSetPoint));
                        rst.Add(new NPOIValue(sheetName, downRow, column, cycleData.CalibrationPoint.BindingSetPoint));
                        rst.Add(new NPOIValue(sheetName, upRow, ++column, cycleData.AscSetPointData.RefIndicationString));
                        rst.Add(new NPOIValue(sheetName, downRow, column, cycleData.DescSetPointData.RefIndicationString));
                        rst.Add(new NPOIValue(sheetName, upRow, ++column, cycleData.AscSetPointData.RefCorrectionString));
                        rst.Add(new NPOIValue(sheetName, downRow, column, cycleData.DescSetPointData.RefCorrectionString));
                        rst.Add(new NPOIValue(sheetName, upRow, ++column, cycleData.AscSetPointData.RefValueString));
                        rst.Add(new NPOIValue(sheetName, downRow, column, cycleData.DescSetPointData.RefValueString));
                        rst.Add(new NPOIValue(sheetName, upRow, ++column, cycleData.AscSetPointData.TemperatureValueString));
                        rst.Add(new NPOIValue(sheetName, downRow, column, cycleData.DescSetPointData.TemperatureValueString));
                        rst.Add(new NPOIValue(sheetName, upRow, ++column, cycleData.AscSetPointData.DUTIndicationString));
                        rst.Add(new NPOIValue(sheetName, downRow, column, cycleData.DescSetPointData.DUTIndicationString));
                        rst.Add(new NPOIValue(sheetName, upRow, ++column, cycleData.AscSetPointData.TemperatureCoefficientCorrectionString));
                        rst.Add(new NPOIValue(sheetName, downRow, column, cycleData.DescSetPointData.TemperatureCoefficientCorrectionString));
                        rst.Add(new NPOIValue(sheetName, upRow, ++column, cycleData.AscSetPointData.DUTValueString));
                        rst.Add(new NPOIValue(sheetName, downRow, column, cycleData.DescSetPointData.DUTValueString));
                        rst.Add(new NPOIValue(sheetName, upRow, ++column, cycleData.AscSetPointData.BarometricErrorString));
                        rst.Add(new NPOIValue(sheetName, downRow, column, cycleData.DescSetPointData.BarometricErrorString));
                        // The average barometric error and middle zero-based error are written
                        // only on the descending row, in columns 10 and 11, after the paired
                        // columns 0 to 9.
                        rst.Add(new NPOIValue(sheetName, downRow, ++column, cycleData.AverageBarometricErrorString));
                        rst.Add(new NPOIValue(sheetName, downRow, ++column, cycleData.MiddleZeroBasedErrorString));
                    }
                }
            }

            return rst;
        }

        /// <summary>
        /// Scans the mapping from its first triple for the first one whose pressure equals the
        /// given value exactly, and returns its row and column. It returns false with both outputs
        /// at -1 when no triple matches.
        /// </summary>
        private bool TryFindBarometricErrorAddress(int barometerValueToFind, out int rowIndex, out int columnIndex)
        {
            bool result = false;
            rowIndex = -1;
            columnIndex = -1;

            // GetLength(0) counts the triples, one per pressure, since each has three columns.
            int rows = JJG272_2024_ExportData.BarometricError_Address_Mapping.GetLength(0);
            for (int k = 0; k < rows; k++)
            {
                int mappingBarometerValue = JJG272_2024_ExportData.BarometricError_Address_Mapping[k, 0];
                if (mappingBarometerValue != barometerValueToFind)
                {
                    continue;
                }

                rowIndex = JJG272_2024_ExportData.BarometricError_Address_Mapping[k, 1];
                columnIndex = JJG272_2024_ExportData.BarometricError_Address_Mapping[k, 2];
                result = true;
                break;
            }

            return result;
        }
    }
}
