/*
 * Builds the list of cell writes (sheet, row, column, value) for an ISO 17025 pressure sensor
 * calibration certificate spreadsheet. Each override either extends the list from the base export
 * class or starts an empty one, and adds entries only when the UUT info or test data has the
 * pressure sensor type; for any other type it returns only what the base produced, or an empty
 * list. The info-sheet, result-summary, test-item, per-set-point and cover-page parts are separate
 * overrides, each returning its own list.
 */
using System.Collections.Generic;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Business.ExportData
{
    public class ISO17025_PressureSensor_ExportData: PressureExportDataBase,ITelveria
    {
        /// <summary>
        /// Set point i goes on row FIRSTLINE + i; for example, the third set point (i = 2) lands on
        /// row 26.
        /// </summary>
        const int FIRSTLINE = 24; //第一个数据行
        const int INTERVALSROWNUMBER = 35; //参数的行号
        const int FINALRESULTROWNUMBER = 130; //参数的行号
        #region insert datas

        /// <summary>
        /// Adds the pressure sensor fields to the base UUT entries in column 3, on every second row
        /// from 21 to 35.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {

            List<NPOIValue> valueList = base.GetInfo_UUTInfo_UUTIndexInfo();
            // When the UUT info is not a PressureSensorInfo, only the base entries are returned.
            if (CalRecord.UUTInfo is PressureSensorInfo psinfo)
            {
                valueList.Add(new NPOIValue(InfoSheetName, 21, 3, psinfo.SensorLinearType));
                valueList.Add(new NPOIValue(InfoSheetName, 23, 3, psinfo.SensorWorkLine));
                valueList.Add(new NPOIValue(InfoSheetName, 25, 3, psinfo.OutputSignalUnit));
                valueList.Add(new NPOIValue(InfoSheetName, 27, 3, psinfo.PowerSupplyValueStr));
                valueList.Add(new NPOIValue(InfoSheetName, 29, 3, psinfo.PowerSupplyUnit));  
                valueList.Add(new NPOIValue(InfoSheetName, 31, 3, psinfo.OutputSignalURV));
                valueList.Add(new NPOIValue(InfoSheetName, 33, 3, psinfo.OutputSignalLRV));
                // The transfer function description goes on row 35, which continues the
                // step-of-two row sequence above it.
                valueList.Add(new NPOIValue(InfoSheetName, INTERVALSROWNUMBER, 3, psinfo.TransferFunction.Description));
            }
            return valueList;

        }
        /// <summary>
        /// Adds the base and hysteresis error items, their percentage texts and the overall result
        /// in column 20, on rows 7 to 15.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> valueList = base.GetInfo_CalibrationResultInfo();

            if (this.TestData is ISO17025_PressureSensor_TestData data)
            {
               
              
                valueList.Add(new NPOIValue(InfoSheetName, 7, 20, data.TestItemOfBaseError));
                valueList.Add(new NPOIValue(InfoSheetName, 9, 20, data.BaseErrorPercentString));

                valueList.Add(new NPOIValue(InfoSheetName, 11, 20, data.TestItemOfHysteresisError));
                valueList.Add(new NPOIValue(InfoSheetName, 13, 20, data.HysteresisErrorPercentString));
                valueList.Add(new NPOIValue(InfoSheetName, 15, 20, data.TestResult));

            }
            return valueList;
            
        }
        /// <summary>
        /// Starts from an empty list rather than the base result, so a sheet gets only these cells:
        /// the conclusion at row 2, column 5, the base error block on rows 2 to 5 of column 1, and
        /// the hysteresis block on the same rows of column 3.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var valueList = new List<NPOIValue>();
            if (testDataBase is ISO17025_PressureSensor_TestData data)
            {
                valueList.Add(new NPOIValue(sheetName, 2, 5, data.TestResult));//结论

                valueList.Add(new NPOIValue(sheetName, 2, 1, data.BaseErrorString));  //基本误差
                valueList.Add(new NPOIValue(sheetName, 3, 1, data.BaseErrorPercentString));  //基本误差百分比
                valueList.Add(new NPOIValue(sheetName, 4, 1, data.ToleranceOfBaseStr));  //基本误差允许值
                valueList.Add(new NPOIValue(sheetName, 5, 1, data.TestItemOfBaseError));  //基本误差检测项
              


                
                valueList.Add(new NPOIValue(sheetName, 2, 3, data.HysteresisErrorString));  //回程误差
                valueList.Add(new NPOIValue(sheetName, 3, 3, data.HysteresisErrorPercentString));  //回程误差百分比
                valueList.Add(new NPOIValue(sheetName, 4, 3, data.ToleranceOfHysteresisStr));  //回程误差允许值
                valueList.Add(new NPOIValue(sheetName, 5, 3, data.TestItemOfHysteresisError));  //回程误差检测项
               
            }

            return valueList;
        }
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var valueList = new List<NPOIValue>();
            if (testDataBase is ISO17025_PressureSensor_TestData data)
            {
                // Writes one row per set point, in list order, starting at FIRSTLINE.
                for (var i = 0; i < data.SetPointResult.Count; i++)
                {
                    var setPointFinalResult = data.SetPointResult[i];
                    var rowNumber = FIRSTLINE + i;
                    // The No. column counts from 1, while i counts from 0.
                    valueList.Add(new NPOIValue(sheetName, rowNumber, 0, i + 1));//No.
                    valueList.Add(new NPOIValue(sheetName, rowNumber, 1, setPointFinalResult.CalibrationPoint.SetPoint));//SetPoint
                   

                    for (var j = 0; j < setPointFinalResult.SetPointDataList.Count; j++)
                    {
                        var data_pressureSensor = setPointFinalResult.SetPointDataList[j];
                        int firstNumber;
                        // Readings 0 to 2 fill columns 2 to 25, ending just before the averages at
                        // column 26. Readings from index 3 on are pushed right: with base 36,
                        // reading 3 starts at column 60 and reading 6 fills columns 84 to 91.
                        if (j <= 2)
                        {
                            firstNumber = 2;
                        }
                        else
                        {
                            firstNumber = 36;
                        }
                        // Each reading takes eight adjacent columns starting at firstNumber + j *
                        // 8; for j = 1 that is columns 10 to 17.
                        valueList.Add(new NPOIValue(sheetName, rowNumber, firstNumber + j * 8, data_pressureSensor.AscRefValueString));  //Std ASC
                        valueList.Add(new NPOIValue(sheetName, rowNumber, firstNumber + 1 + j * 8, data_pressureSensor.DescRefValueString));  //Std DES
                        
                        valueList.Add(new NPOIValue(sheetName, rowNumber, firstNumber + 2 + j * 8, data_pressureSensor.AscUUTValueString));  //UUT ASC
                        valueList.Add(new NPOIValue(sheetName, rowNumber, firstNumber + 3 + j * 8, data_pressureSensor.DescUUTValueString));  //UUT DES
                        valueList.Add(new NPOIValue(sheetName, rowNumber, firstNumber + 4 + j * 8, data_pressureSensor.ReadingErrorString));  //读数误差
                        valueList.Add(new NPOIValue(sheetName, rowNumber, firstNumber + 5 + j * 8, data_pressureSensor.ReadingErrorPercentString));  //读数误差百分比
                        valueList.Add(new NPOIValue(sheetName, rowNumber, firstNumber + 6 + j * 8, data_pressureSensor.HysteresisErrorString));  //回程误差
                        valueList.Add(new NPOIValue(sheetName, rowNumber, firstNumber + 7 + j * 8, data_pressureSensor.HysteresisErrorPercentString));  //回程误差百分比
                    }

                    //不确定度评定
                    if (setPointFinalResult.Uncertainty?.Uncertainty != null)
                    {
                        // The standard uncertainty is the expanded value divided by the coverage
                        // factor K; for example, 0.02 with K = 2 gives 0.01. Columns 92 to 95 stay
                        // empty when the uncertainty or its value is null.
                        valueList.Add(new NPOIValue(sheetName, rowNumber, 92, setPointFinalResult.Uncertainty.Uncertainty.Value / setPointFinalResult.Uncertainty.K));//标准不确定度，
                        valueList.Add(new NPOIValue(sheetName, rowNumber, 93, setPointFinalResult.Uncertainty.K));//包含因子
                        valueList.Add(new NPOIValue(sheetName, rowNumber, 94, setPointFinalResult.Uncertainty.Uncertainty.Value));//扩展不确定度
                        valueList.Add(new NPOIValue(sheetName, rowNumber, 95, setPointFinalResult.Uncertainty.EUncertaintyString));//扩展不确定度文本
                       
                    }
                  //Average error
                    var col = 26;
                    // The averages and maximum errors take columns 26 to 31, between the first
                    // three reading blocks and the later ones.
                    valueList.Add(new NPOIValue(sheetName, rowNumber, col, setPointFinalResult.AscAverageValueString));  //AverageASC
                    valueList.Add(new NPOIValue(sheetName, rowNumber, col + 1, setPointFinalResult.DescAverageValueString)); ; //Average DES

                    //Max error
                    valueList.Add(new NPOIValue(sheetName, rowNumber, col + 2, setPointFinalResult.MaxReadingErrorString));  //最大读数误差
                    // The maximum percentages use the WithSymbol text, while the per-reading
                    // percentages above use the plain text.
                    valueList.Add(new NPOIValue(sheetName, rowNumber, col + 3, setPointFinalResult.MaxReadingErrorPercentStringWithSymbol));  //最大读数误差百分比
                    valueList.Add(new NPOIValue(sheetName, rowNumber, col + 4, setPointFinalResult.MaxHysteresisErrorString));  //最大回程误差
                    valueList.Add(new NPOIValue(sheetName, rowNumber, col + 5, setPointFinalResult.MaxHysteresisErrorPercentStringWithSymbol));  //最大回程误差百分比
                }

            }
            return valueList;
        }
        #endregion
        /// <summary>
        /// Adds reading error and hysteresis error percentage results to the base cover-page
        /// entries.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            var valueList = base.GetCoverResultInfo(isAsLeft);
            

            // GetTestData picks the test data for the given isAsLeft flag; if it is not pressure
            // sensor data, only the base entries are returned.
            if (GetTestData(isAsLeft) is ISO17025_PressureSensor_TestData data)
            {
                valueList.AddRange(this.GetCoverParamResult(CoverResultItem.READING_ERROR, data.BaseErrorPercentString, isAsLeft));
                valueList.AddRange(this.GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, data.HysteresisErrorPercentString, isAsLeft));
               
            }
            return valueList;
        }
    }
}
