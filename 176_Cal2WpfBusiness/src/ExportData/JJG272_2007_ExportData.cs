/*
 * Turns the test data of one JJG272_2007 calibration record into a flat list of NPOIValue cell
 * writes, each a sheet name, row, column and value for a spreadsheet template. Every override
 * first takes the base class's list and then adds or replaces cells. If the record's test data or
 * UUT info is not of the expected type, the base list comes back unchanged. The data sheet gets
 * four sections with fixed start rows: 30, 40, 76 and 93. A private lookup table places each
 * average barometric error into a fixed grid cell chosen by its set point.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.SpreadSheet.CertificateTemplate;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Each override builds on the pressure base output. Cells the base already wrote stay in the
    /// list unless an override removes them explicitly.
    /// </summary>
    public class JJG272_2007_ExportData : PressureExportDataBase
    {
        /// <summary>
        /// 大气压对应的地址.
        /// </summary>
        /// <remarks>
        /// 区分大气压对应的Excel地址.
        /// </remarks>
        private static readonly int[,] BarometricError_Address_Mapping = new[,]
                                                                             {
                                                                                 { 1060, 40, 23}, 
                                                                                 { 760, 40, 27},
                                                                                 { 1050, 41, 23 },
                                                                                 { 750, 41, 27 },
                                                                                 { 1040, 42, 23 },
                                                                                 { 740, 42, 27 },
                                                                                 { 1030, 43, 23 },
                                                                                 { 730, 43, 27 },
                                                                                 { 1020, 44, 23 },
                                                                                 { 720, 44, 27 },
                                                                                 { 1010, 45, 23 },
                                                                                 { 710, 45, 27 },
                                                                                 { 1000, 46, 23 },
                                                                                 { 700, 46, 27 },
                                                                                 { 990, 47, 23 },
                                                                                 { 690, 47, 27 },
                                                                                 { 980, 48, 23 },
                                                                                 { 680, 48, 27 },
                                                                                 { 970, 49, 23 },
                                                                                 { 670, 49, 27 },
                                                                                 { 960, 50, 23 },
                                                                                 { 660, 50, 27 },
                                                                                 { 950, 51, 23 },
                                                                                 { 650, 51, 27 },
                                                                                 { 940, 52, 23 },
                                                                                 { 640, 52, 27 },
                                                                                 { 930, 53, 23 },
                                                                                 { 630, 53, 27 },
                                                                                 { 920, 54, 23 },
                                                                                 { 620, 54, 27 },
                                                                                 { 910, 55, 23 },
                                                                                 { 610, 55, 27 },
                                                                                 { 900, 56, 23 },
                                                                                 { 600, 56, 27 },
                                                                                 { 890, 57, 23 },
                                                                                 { 590, 57, 27 },
                                                                                 { 880, 58, 23 },
                                                                                 { 580, 58, 27 },
                                                                                 { 870, 59, 23 },
                                                                                 { 570, 59, 27 },
                                                                                 { 860, 60, 23 },
                                                                                 { 560, 60, 27 },
                                                                                 { 850, 61, 23 },
                                                                                 { 550, 61, 27 },
                                                                                 { 840, 62, 23 },
                                                                                 { 540, 62, 27 },
                                                                                 { 830, 63, 23 },
                                                                                 { 530, 63, 27 },
                                                                                 { 820, 64, 23 },
                                                                                 { 520, 64, 27 },
                                                                                 { 810, 65, 23 },
                                                                                 { 510, 65, 27 },
                                                                                 { 800, 66, 23 },
                                                                                 { 500, 66, 27 },
                                                                                 { 790, 67, 23 },
                                                                                 { 780, 68, 23 },
                                                                                 { 770, 69, 23 }
                                                                             };

        /// <summary>
        /// Adds the conclusion text of each test item to column 20 of the info sheet, on rows 7 to
        /// 21. Two notes go to column 21 beside their items.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // The base entries come first, and the specific ones are appended after them.
            var result = base.GetInfo_CalibrationResultInfo();
            // TestData is cast with `as`. For any other test data type the cast gives null, and
            // only the base cells are returned.
            var testData = TestData as JJG272_2007_TestData;
            if (testData != null)
            {
                // Item results go on odd rows, 7 through 21. The two result strings at rows 15 and
                // 21 sit in the slots directly after their item's conclusion.
                result.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(testData.TestResultWithCode)));
                result.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheckWithCode)));
                result.Add(new NPOIValue(InfoSheetName, 11, 20, GetCalItemSettingTxt(testData.TestItemOfOtherCheckWithCode)));
                result.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(testData.TestItemOfTemperatureCoefficientWithCode)));
                result.Add(new NPOIValue(InfoSheetName, 15, 20, testData.TemperatureCoefficientString));//温度修正值结果。
                result.Add(new NPOIValue(InfoSheetName, 17, 20, GetCalItemSettingTxt(testData.TestItemOfBarometricErrorWithCode)));
                result.Add(new NPOIValue(InfoSheetName, 19, 20, GetCalItemSettingTxt(testData.TestItemOfSupplementaryCorrectionValueWithCode)));
                result.Add(new NPOIValue(InfoSheetName, 21, 20, testData.SupplementaryCorrectionValueString));//补充修正值。

                // The notes use column 21 on the same rows as their conclusions in column 20: row
                // 9 for the appearance check and row 11 for the other check.
                result.Add(new NPOIValue(InfoSheetName, 9, 21, testData.TestItemOfAppearanceCheckWithCode.Note));//7.2外观检查备注
                result.Add(new NPOIValue(InfoSheetName, 11, 21, testData.TestItemOfOtherCheckWithCode.Note));//7.3其他备注
            }
            // The list is returned unsorted. Whoever writes it to the workbook gets the base cells
            // first, followed by the cells added here.
            return result;
        }

        /// <summary>
        /// Replaces two info-sheet cells in column 3 with values taken from the pressure gauge UUT
        /// info. This applies only when the record's UUTInfo is a PressureGaugeInfo.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var result = base.GetInfo_UUTInfo_UUTIndexInfo();
            // For any other UUT info type the cast yields null, and the base cells at rows 7 and
            // 13 are left as they were.
            var uutInfo = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo;
            if(uutInfo != null)
            {
                //3.2测量范围
                result.RemoveAll(v => v.SheetName == InfoSheetName && v.Row == 7 && v.Column == 3);
                // Because the RemoveAll runs before this Add, the list ends up with exactly one
                // entry for row 7, column 3, and that entry is the measuring range.
                result.Add(new NPOIValue(InfoSheetName, 7, 3, uutInfo.Range));
                //1.11	温度修正值e01单位
                result.RemoveAll(v => v.SheetName == InfoSheetName && v.Row == 13 && v.Column == 3);
                // Row 13, column 3 gets only the unit of the same range. It is set up the same
                // way, so no earlier entry for that cell is left in the list.
                result.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.Range.Unit));
            }
            return result;
        }

        /// <summary>
        /// Writes the item headers for three test items into one data sheet: temperature correction
        /// in column 1, barometric error in column 4 and supplementary correction in column 7. Each
        /// header goes in row 1, with its results on rows below.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var result = base.GetData_TestItemInfo(testDataBase, sheetName);
            var testData = testDataBase as JJG272_2007_TestData;
            if (testData != null)
            {
                // The sheet name is passed in rather than taken from InfoSheetName, so the same
                // layout can be written to whichever data sheet the caller chooses.
                result.Add(new NPOIValue(sheetName, 1, 1, GetCalItemSettingTxt(testData.TestItemOfTemperatureCoefficientWithCode)));
                result.Add(new NPOIValue(sheetName, 3, 1, testData.TemperatureCoefficientString));//温度修正值结果。
                // The temperature and pressure difference strings come from the result object.
                // They are skipped when no temperature coefficient result exists, and those two
                // cells are then left out entirely.
                if (testData.TemperatureCoefficientResult != null)
                {
                    result.Add(new NPOIValue(sheetName, 5, 1, testData.TemperatureCoefficientResult.TemperatureDifferenceString));
                    result.Add(new NPOIValue(sheetName, 7, 1, testData.TemperatureCoefficientResult.PressureDifferenceString));
                }

                // The barometric error item has only its conclusion in row 1. Its measured values
                // are written by GetData_TestDataInfo.
                result.Add(new NPOIValue(sheetName, 1, 4, GetCalItemSettingTxt(testData.TestItemOfBarometricErrorWithCode)));

                // Supplementary correction follows the pattern of the temperature item: conclusion
                // in row 1 and result string in row 3, both in column 7.
                result.Add(new NPOIValue(sheetName, 1, 7, GetCalItemSettingTxt(testData.TestItemOfSupplementaryCorrectionValueWithCode)));
                result.Add(new NPOIValue(sheetName, 3, 7, testData.SupplementaryCorrectionValueString));//补充修正值。
            }
            return result;
        }

        /// <summary>
        /// Writes the per-point measurement tables into the data sheet in four sections:
        /// temperature correction rows from 30, barometric rows from 40, supplementary correction
        /// rows from 76, and an ascending/descending table from 93. Each section is skipped when
        /// its source is null. Row offsets grow by one per set point, so a long list in one section
        /// can run into the next section's start row.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, String sheetName)
        {
            // The base rows come first. Everything below is appended to the list the base
            // returned.
            var result = base.GetData_TestDataInfo(testDataBase, sheetName);
            var testData = testDataBase as JJG272_2007_TestData;
            if (testData != null)
            {
                //温度修正值
                if (testData.TemperatureCoefficientResult != null && testData.TemperatureCoefficientResult.SetPointDataList != null)
                {
                    // allRow starts at -1 and is incremented before use, so the first set point
                    // lands exactly on startRow.
                    int allRow = -1;
                    const int startRow = 30;//记录单位温度修正值各试验点测试数据的起始行号 
                    const int startColumn = 0;
                    foreach (AneroidBarometerTemperatureCoefficientSetPointData setPointData in testData.TemperatureCoefficientResult.SetPointDataList)
                    {
                        allRow++;
                        int rowIndex = startRow + allRow;
                        // Starting one below startColumn and pre-incrementing places the eight
                        // fields in columns 0 to 7. For example, the second set point writes its
                        // sequence number to row 31, column 0 and its barometric error to row 31,
                        // column 7.
                        int columnIndex = startColumn - 1;

                        //1 序号
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, setPointData.SequenceNumber));

                        //2 标准值
                        result.Add(new NPOIValue(sheetName, rowIndex,++columnIndex, setPointData.CalibrationPoint.BindingSetPoint));
                        //3 标准器示值
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, setPointData.RefIndicationString));
                        //4 标准值修正值 
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, setPointData.RefCorrectionString));
                        //5 标准值
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, setPointData.RefValueString));
                        //6 温度设定值
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, setPointData.TemperatureValueString));
                        //7 被检器示值
                        result.Add(new NPOIValue(sheetName, rowIndex,  ++columnIndex, setPointData.DUTIndicationString));
                        //8 大气压误差
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, setPointData.BarometricErrorString));
                    }
                }

                //大气压数据
                if (testData.SetPointResult != null)
                {
                    // The same row counter is used for the table at row 40. Each set point's
                    // ascending and descending values share one row here, in alternating columns.
                    int allRow = -1;
                    const int startRow = 40;//记录大气压表测试数据的起始行号 


                    //大气压数据。
                    foreach (AneroidBarometerSetPointFinalResult dataResult in testData.SetPointResult)
                    {
                        // Only CycleData1 of each final result is exported. Its ascending and
                        // descending set point data fill columns 2 to 17.
                        var asc = dataResult.CycleData1;//获取数据
                        allRow++;
                        // With three set points the rows are 40, 41 and 42. Columns 0 to 19 hold
                        // the fields, ending with the average error in column 18 and the middle
                        // zero-based error in column 19.
                        int rowIndex = startRow + allRow;
                        int columnIndex = -1;

                        //1 序号
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.SequenceNumber));
                        //2 标准装置大气压设定值
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.CalibrationPoint.BindingSetPoint));
                        //3 上升点－标准装置大气压指示值 
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.AscSetPointData.RefIndicationString));
                        //4 下降点－标准装置大气压指示值 
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.DescSetPointData.RefIndicationString));
                        //5 上升点－标准装置大气压修正值  
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.AscSetPointData.RefCorrectionString));
                        //6 下降点－标准装置大气压修正值  
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.DescSetPointData.RefCorrectionString));
                        //7 上升点－标准值 
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.AscSetPointData.RefValueString));
                        //8 下降点－标准值 
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.DescSetPointData.RefValueString));
                        //9 上升点－标准器工作温度  
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.AscSetPointData.TemperatureValueString));
                        //10 下降点－标准器工作温度  
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.DescSetPointData.TemperatureValueString));
                        //11 上升点－被检器示值  
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.AscSetPointData.DUTIndicationString));
                        //12 下降点－被检器示值  
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.DescSetPointData.DUTIndicationString));
                        //13 上升点－温度修正值★（不升标和不降标） 
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.AscSetPointData.TemperatureCoefficientCorrectionString));
                        //14 下降点－温度修正值★（不升标和不降标） 
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.DescSetPointData.TemperatureCoefficientCorrectionString));
                        //15 上升点－被检器读数修正值=示值+温度修正值 
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.AscSetPointData.DUTValueString));
                        //16 下降点－被检器读数修正值=示值+温度修正值   
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.DescSetPointData.DUTValueString));
                        //17 上升点－大气压误差E= 被检器示值-标准值    
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.AscSetPointData.BarometricErrorString));
                        //18 下降点－大气压误差E= 被检器示值-标准值    
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.DescSetPointData.BarometricErrorString));
                        //19 大气压误差平均值 
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.AverageBarometricErrorString));
                        //20 大气压误差 
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.MiddleZeroBasedErrorString));

                        //不确定度
                        if (dataResult.Uncertainty?.Uncertainty != null)
                        {
                            // The uncertainty cells are written only when an expanded uncertainty
                            // value exists. Column 30 holds that value divided by K, so an
                            // expanded uncertainty of 0.4 with K of 2 writes 0.2. Column 32 keeps
                            // the undivided 0.4.
                            result.Add(new NPOIValue(sheetName, rowIndex, 30, dataResult.Uncertainty.Uncertainty.Value / dataResult.Uncertainty.K));//标准不确定度
                            result.Add(new NPOIValue(sheetName, rowIndex, 31, dataResult.Uncertainty.K));
                            result.Add(new NPOIValue(sheetName, rowIndex, 32, dataResult.Uncertainty.Uncertainty.Value));//扩展不确定度
                            result.Add(new NPOIValue(sheetName, rowIndex, 33, dataResult.Uncertainty.EUncertaintyString));
                        }


                        //下面是大气压数据表，平均误差。
                        int tempValue = (int) asc.SetPoint;
                        // The lookup overwrites rowIndex and columnIndex. This does not affect
                        // later set points, because both are recomputed at the top of the next
                        // iteration. The grid cells in columns 23 and 27 do not overlap the table
                        // columns 0 to 19 or 30 to 33.
                        if (TryFindBarometricErrorAddress(tempValue, out rowIndex, out columnIndex))
                        {
                            // A set point of 1010 finds row 45, column 23. A set point with no
                            // exact entry in the table, such as 1015, adds no grid cell.
                            result.Add(new NPOIValue(sheetName, rowIndex, columnIndex++, asc.AverageBarometricErrorString));
                        }
                    }
                }
               
                //补充修正值
                if(testData.SupplementaryCorrectionValueResult != null && testData.SupplementaryCorrectionValueResult.SetPointDataList != null)
                {
                    // Supplementary correction rows start at 76 and use columns 0 to 10. The
                    // fields up to the indication value match the temperature section, followed by
                    // the temperature correction, barometer indication, corrected reading and
                    // corrected error.
                    int allRow = -1;
                    const int startRow = 76;//记录试验点测试数据的起始行号
                    foreach (AneroidBarometerSupplementaryCorrectionValueSetPointData setPointData in testData.SupplementaryCorrectionValueResult.SetPointDataList)
                    {
                        allRow++;
                        int rowIndex = startRow + allRow;
                        // Pre-incrementing from -1 puts the sequence number in column 0 and the
                        // corrected barometric error in column 10.
                        int columnIndex = -1;

                        //1 序号
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, setPointData.SequenceNumber));
                        
                        //2 标准值
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex,  setPointData.CalibrationPoint.BindingSetPoint));
                        //3 标准器示值
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, setPointData.RefIndicationString));
                        //4 标准值修正值 
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, setPointData.RefCorrectionString));
                        //5 标准值
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, setPointData.RefValueString));
                        //6 温度设定值
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, setPointData.TemperatureValueString));
                        //7 被检器示值
                        result.Add(new NPOIValue(sheetName, rowIndex,  ++columnIndex, setPointData.DUTIndicationString));
                        //8 温度修正值
                        result.Add(new NPOIValue(sheetName, rowIndex,  ++columnIndex, setPointData.TemperatureCoefficientCorrectionString));
                        //9 气压计示值
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, setPointData.BarometricCorrectionString));
                        //10 被检器读数值
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, setPointData.SupplementaryDUTValueString));
                        //11 修正大气压误差 = 被检器读数 – 大气压读数
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, setPointData.SupplementaryCorrectionBarometricErrorString));
                    }
                }

                //补充修正值的大气压数据
                if (testData.SetPointResult != null)
                {
                    // This second pass over SetPointResult writes the same barometric data again
                    // from row 93. This time ascending and descending values sit on separate rows
                    // instead of side by side.
                    int allRow = -1;
                    const int startRow = 93;//记录大气压表测试数据的起始行号 
                    // count, the number of set points n, sets the block sizes. Ascending values
                    // use rows 93 to 93+n-1, and descending values use rows 93+n to 93+2n-1.
                    int count = testData.SetPointResult.Count;

                    //大气压数据。
                    foreach (AneroidBarometerSetPointFinalResult dataResult in testData.SetPointResult)
                    {
                        var asc = dataResult.CycleData1;//获取数据
                        allRow++;
                        int rowIndex = startRow + allRow;
                        int columnIndex = -1;
                        // columnIndex2 is a row number, not a column. It runs in reverse: with n =
                        // 3, set points 0, 1 and 2 put their descending values on rows 98, 97 and
                        // 96, while their ascending rows are 93, 94 and 95.
                        int columnIndex2 = (startRow + count * 2) - allRow - 1;

                        //1 序号
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.SequenceNumber));
                        // The sequence number for the lower block is written at rowIndex + count,
                        // in forward order, and is offset by count. With n = 3 and sequence
                        // numbers 1 to 3, rows 96 to 98 are numbered 4, 5 and 6, while the
                        // descending data in those rows run in reverse.
                        result.Add(new NPOIValue(sheetName, rowIndex + count, columnIndex, asc.SequenceNumber + count));

                        //2 标准值
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.CalibrationPoint.BindingSetPoint));
                        // Each field pairs a write to the ascending row with a write to the
                        // mirrored descending row in the same column, so columns 1 to 9 line up
                        // between the two blocks.
                        result.Add(new NPOIValue(sheetName, columnIndex2, columnIndex, asc.CalibrationPoint.BindingSetPoint));
                        //3 上升点/下降点－标准装置大气压指示值 
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.AscSetPointData.RefIndicationString));
                        result.Add(new NPOIValue(sheetName, columnIndex2, columnIndex, asc.DescSetPointData.RefIndicationString));
                        //4 上升点/下降点－标准装置大气压修正值 
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.AscSetPointData.RefCorrectionString));
                        result.Add(new NPOIValue(sheetName, columnIndex2, columnIndex, asc.DescSetPointData.RefCorrectionString));
                        //5 上升点/下降点－标准值
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.AscSetPointData.RefValueString));
                        result.Add(new NPOIValue(sheetName, columnIndex2, columnIndex, asc.DescSetPointData.RefValueString));
                        //6 上升点/下降点－标准器工作温度                         
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.AscSetPointData.TemperatureValueString));
                        result.Add(new NPOIValue(sheetName,columnIndex2 , columnIndex, asc.DescSetPointData.TemperatureValueString));
                        //7 上升点/下降点－被检器示值
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.AscSetPointData.DUTIndicationString));
                        result.Add(new NPOIValue(sheetName, columnIndex2, columnIndex, asc.DescSetPointData.DUTIndicationString));
                        //8 上升点/下降点－温度修正值                         
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.AscSetPointData.TemperatureCoefficientCorrectionString));
                        result.Add(new NPOIValue(sheetName, columnIndex2, columnIndex, asc.DescSetPointData.TemperatureCoefficientCorrectionString));
                        //9 上升点/下降点－被检器读数修正值
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.AscSetPointData.DUTValueString));
                        result.Add(new NPOIValue(sheetName, columnIndex2, columnIndex, asc.DescSetPointData.DUTValueString));

                        //10 上升点/下降点－大气压误差         
                        result.Add(new NPOIValue(sheetName, rowIndex, ++columnIndex, asc.AscSetPointData.BarometricErrorString));
                        result.Add(new NPOIValue(sheetName, columnIndex2, columnIndex, asc.DescSetPointData.BarometricErrorString));

                       //11 大气压误差平均值                         
                        result.Add(new NPOIValue(sheetName,columnIndex2, ++columnIndex, asc.AverageBarometricErrorString));
                        //12 大气压误差                         
                        result.Add(new NPOIValue(sheetName,columnIndex2, ++columnIndex, asc.MiddleZeroBasedErrorString));
                    }

                }
            }
            // Returns base rows plus every section that had data. An empty SetPointResult adds
            // nothing to either barometric section.
            return result;
        }

        /// <summary>
        /// 尝试查找大气压对应的单元格。
        /// </summary>
        /// <param name="barometerValueToFind">The barometer value to find.</param>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="columnIndex">Index of the column.</param>
        /// <returns></returns>
        private bool TryFindBarometricErrorAddress(int barometerValueToFind, out int rowIndex, out int columnIndex)
        {
            // Defaults of -1 and false are returned when no table entry matches the value.
            bool found = false;
            rowIndex = -1;
            columnIndex = -1;
            // Each row of BarometricError_Address_Mapping is {set point, sheet row, sheet column}.
            // Values 1060 down to 770 in steps of 10 map to rows 40 to 69 in column 23, and 760
            // down to 500 map to rows 40 to 66 in column 27.
            int length = BarometricError_Address_Mapping.GetLength(0);
            for (int i = 0; i < length; i++)
            {
                int valueInSheet = BarometricError_Address_Mapping[i, 0];
                // Matching is by exact integer equality in a linear scan, and the first match
                // wins. A value between steps or outside 500 to 1060 never matches.
                if (valueInSheet != barometerValueToFind)
                {
                    continue;
                }
                rowIndex = BarometricError_Address_Mapping[i, 1];
                columnIndex = BarometricError_Address_Mapping[i, 2];
                found = true;
                break;
            }
            // true means both out parameters hold a cell from the table. On false they stay at -1,
            // and the caller writes nothing.
            return found;
        }
    }
}
