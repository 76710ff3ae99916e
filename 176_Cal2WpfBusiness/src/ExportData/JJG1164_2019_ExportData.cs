/*
 * Turns a calibration record for an infrared thermometer into NPOIValue entries, each giving a
 * sheet name, a row, a column and a value, for a certificate spreadsheet. The class overrides
 * hooks of TemperatureExportDataBase. Most overrides call the base version first and then add
 * their own cells. When the record's test data is not a JJG1164_2019_TestData, those overrides
 * return the base list unchanged. GetInfo_CalibrationInfo_ConfigInfo is the exception: it builds
 * its own list and does not check the cast. Values come from the test items and from each set
 * point's final, round-trip and ascending/descending readings, and are written to fixed cell
 * coordinates on the info sheet and the per-record data sheet. GetData_TestDataInfo gives each set
 * point an eight-column band and passes every ascending or descending reading block to
 * GetData_TestDataSinglePointInfo.
 */
namespace Cal2.Wpf.Business.ExportData
{
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles.Temperature;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.Temperatures;
    using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
    using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.SpreadSheet.CertificateTemplate;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using NPOI.HSSF.Util;
    using NPOI.SS.UserModel;
    using NPOI.SS.Util;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Text;
    using System.Windows;

    /// <summary>
    /// Exports JJG 1164-2019 results. Every cell position below is fixed, so the spreadsheet
    /// template must place its labels at the same coordinates.
    /// </summary>
    public class JJG1164_2019_ExportData : TemperatureExportDataBase, ITelveria
    {
        /// <summary>
        /// Keeps the base UUT index cells and, only when the UUT info is an
        /// InfraredThermometerInfo, adds three of its properties in column 3. The rows are 13, 15
        /// and 17, so they sit two rows apart. For any other UUT info type, only the base cells are
        /// returned.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> data = base.GetInfo_UUTInfo_UUTIndexInfo();

            var data1 = this.CalRecord.UUTInfo as InfraredThermometerInfo;
            if (data1 != null)
            {
                // Emissivity, accuracy and resolution are written as they are; only Resolution is
                // turned into text with ToString before being stored.
                data.Add(new NPOIValue(InfoSheetName, 13, 3, data1.ProbeEmissivity));
                data.Add(new NPOIValue(InfoSheetName, 15, 3, data1.Accuracy));
                data.Add(new NPOIValue(InfoSheetName, 17, 3, data1.Resolution.ToString()));
            }
            return data;
        }
        /// <summary>
        /// Builds a new list and does not start from the base cells, so this section holds only the
        /// six configuration cells in column 15, at rows 3 through 15 in steps of two. The unit,
        /// cycles, point division method, groups, down-trip groups and the number of set points are
        /// read straight from the test data and its profile.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();
            JJG1164_2019_TestData testData = this.TestData as JJG1164_2019_TestData;
            data.Add(new NPOIValue(InfoSheetName, 3, 15, testData.SetPointUnitString));
            data.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            data.Add(new NPOIValue(InfoSheetName, 9, 15, (testData.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            data.Add(new NPOIValue(InfoSheetName, 11, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Groups));
            data.Add(new NPOIValue(InfoSheetName, 13, 15, testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            data.Add(new NPOIValue(InfoSheetName, 15, 15, testData.TestItemOfIndicator.SetPointDatas.Count));
            return data;
        }

        /// <summary>
        /// Adds the pass/fail block and the error block to the base result cells, all in column 39
        /// of the info sheet.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> data = base.GetInfo_CalibrationResultInfo();
            JJG1164_2019_TestData testData = this.TestData as JJG1164_2019_TestData;

            if (testData != null)
            {

                //Passed
                int row = 3, column = 39;
                data.Add(new NPOIValue(InfoSheetName, row + 2, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                data.Add(new NPOIValue(InfoSheetName, row + 3, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                data.Add(new NPOIValue(InfoSheetName, row + 4, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));
                data.Add(new NPOIValue(InfoSheetName, row + 5, column, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                data.Add(new NPOIValue(InfoSheetName, row + 6, column, GetCalItemSettingTxt(testData.TestItemOfOpticalSystem)));
                data.Add(new NPOIValue(InfoSheetName, row + 7, column, GetCalItemSettingTxt(testData.TestItemOfWorking)));
                data.Add(new NPOIValue(InfoSheetName, row + 8, column, GetCalItemSettingTxt(testData.TestItemOfModeReminder)));
                
                //Note
                data.Add(new NPOIValue(InfoSheetName, row + 2, column + 1, testData.TestItemOfIndicator.TestItemOfReadingError.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 3, column + 1, testData.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 4, column + 1, testData.TestItemOfIndicator.TestItemOfDataDifference.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 5, column + 1, testData.TestItemOfAppearanceCheck.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 6, column + 1, testData.TestItemOfOpticalSystem.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 7, column + 1, testData.TestItemOfWorking.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 8, column + 1, testData.TestItemOfModeReminder.Note));

                //Error
                row = 19;
                data.Add(new NPOIValue(InfoSheetName, row + 2, column, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, row + 3, column, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                data.Add(new NPOIValue(InfoSheetName, row + 4, column, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, row + 5, column, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                data.Add(new NPOIValue(InfoSheetName, row + 6, column, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, row + 7, column, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
            }
            return data;
        }

        /// <summary>
        /// Lists each set point and its maximum reading error in two columns of the info sheet, one
        /// row per point from row 3 down.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            List<NPOIValue> data = base.GetInfo_CalibrationResultData();
            JJG1164_2019_TestData testData = this.TestData as JJG1164_2019_TestData;
            if (testData == null)
                return data;
            int row = 3, column = 43;
            // Set point i goes to row 3 + i. For example, the third point (i = 2) writes its set
            // point to row 5, column 43, and its maximum reading error to row 5, column 44.
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                var data1 = testData.TestItemOfIndicator.SetPointDatas[i] as InfraredEarThermometerSetPointDataFinalResult;
                if (data1 == null)
                {
                    // Stops at the first set point that is not an
                    // InfraredEarThermometerSetPointDataFinalResult. Points after it are not
                    // exported, even if they have the right type.
                    break;
                }
                data.Add(new NPOIValue(InfoSheetName, row + i, column, data1.CalibrationPoint.BindingSetPoint));
                data.Add(new NPOIValue(InfoSheetName, row + i, column + 1, data1.MaxReadingErrorStr));
            }
            return data;
        }
        /// <summary>
        /// Adds the summary of the per-record data sheet on top of the base cells. Error and
        /// tolerance pairs go to column 2, rows 2 to 7. The seven item verdicts go to column 6,
        /// rows 2 to 8. The text for items that did not pass goes to row 2, column 8.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> result = base.GetData_TestItemInfo(testDataBase, sheetName);

            JJG1164_2019_TestData testData = testDataBase as JJG1164_2019_TestData;
            if (testData != null)
            {
                result.Add(new NPOIValue(sheetName, 2, 2, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                result.Add(new NPOIValue(sheetName, 3, 2, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                result.Add(new NPOIValue(sheetName, 4, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                result.Add(new NPOIValue(sheetName, 5, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                result.Add(new NPOIValue(sheetName, 6, 2, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                result.Add(new NPOIValue(sheetName, 7, 2, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));

                result.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                result.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                result.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));
                result.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                result.Add(new NPOIValue(sheetName, 6, 6, GetCalItemSettingTxt(testData.TestItemOfOpticalSystem)));
                result.Add(new NPOIValue(sheetName, 7, 6, GetCalItemSettingTxt(testData.TestItemOfWorking)));
                result.Add(new NPOIValue(sheetName, 8, 6, GetCalItemSettingTxt(testData.TestItemOfModeReminder)));
                result.Add(new NPOIValue(sheetName, 2, 8, testData.NoPassContent));
            }
            return result;
        }
        /// <summary>
        /// Writes the detailed results of every set point to the data sheet. Along the way it
        /// tracks which point has the largest uncertainty and copies that point's uncertainty into
        /// the summary cells at rows 8 and 9.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> DataInfo = base.GetData_TestDataInfo(testDataBase, sheetName);
            JJG1164_2019_TestData testData = testDataBase as JJG1164_2019_TestData;
            if (testData == null)
                return DataInfo;
            // Holds the position of the set point with the largest uncertainty value found so far.
            // It stays at -1 when no exported point has an uncertainty, and in that case no
            // summary uncertainty is written.
            int index = -1;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                var data = testData.TestItemOfIndicator.SetPointDatas[i] as InfraredEarThermometerSetPointDataFinalResult;
                if (data == null)
                {
                    // Ends the export at the first set point of another type, as in
                    // GetInfo_CalibrationResultData, so later points get no band and cannot be
                    // chosen as the largest uncertainty.
                    break;
                }
                // Each set point takes an eight-column band starting at column 5. For example, i =
                // 0 uses column 5 and i = 1 uses column 13. Within a band, values go in the first
                // column and their units in the next one.
                int rowBase = 31, columnBase = 5 + (8 * i);
                //如果包含多个点,则信息头只出现一次
                if (i == 0)
                    DataInfo.Add(new NPOIValue(sheetName, rowBase - 5, 7, data.TemperatureSetPoint.Unit));

                // The set point goes three rows above the values, at row 28. The average,
                // difference tolerance, difference, reading error tolerance, maximum reading
                // error, hysteresis tolerance and hysteresis error then fill rows 31 to 37.
                DataInfo.Add(new NPOIValue(sheetName, rowBase - 3, columnBase, data.CalibrationPoint.BindingSetPoint));                     //校准点
                DataInfo.Add(new NPOIValue(sheetName, rowBase, columnBase, data.AverageString));                                                //平均值
                DataInfo.Add(new NPOIValue(sheetName, rowBase + 1, columnBase, data.ToleranceOfDifference.BindingString));                 //允许误差
                DataInfo.Add(new NPOIValue(sheetName, rowBase + 2, columnBase, data.DifferenceString));                                    //误差值
                DataInfo.Add(new NPOIValue(sheetName, rowBase + 3, columnBase, data.ToleranceOfMaxReadingError.BindingString));             //示值允许误差
                DataInfo.Add(new NPOIValue(sheetName, rowBase + 4, columnBase, data.MaxReadingErrorStr));                                  //最大示值误差
                DataInfo.Add(new NPOIValue(sheetName, rowBase + 5, columnBase, data.ToleranceOfHysteresisError.BindingString));             //回程误差允许误差
                DataInfo.Add(new NPOIValue(sheetName, rowBase + 6, columnBase, data.HysteresisErrorStr));                                       //回程误差
                
                //修约前不确定度    
                if (data.Uncertainty != null)
                {
                    // Rows 38 to 40 are filled only when the point has an uncertainty. They hold
                    // the uncertainty and its unit side by side, the coverage factor K, and a
                    // combined "U=…, k=…" text in which the value and unit are joined with no
                    // space.
                    DataInfo.Add(new NPOIValue(sheetName, rowBase + 7, columnBase, data.UncertaintyString));      //修约前不确定度
                    DataInfo.Add(new NPOIValue(sheetName, rowBase + 7, columnBase + 1, data.Uncertainty.Uncertainty.Unit));    //修约前不确定度
                    DataInfo.Add(new NPOIValue(sheetName, rowBase + 8, columnBase, data.Uncertainty.K));            //K
                    DataInfo.Add(new NPOIValue(sheetName, rowBase + 9, columnBase, "U=" + data.UncertaintyString +
                                                                                    data.Uncertainty.Uncertainty.Unit.ToString() + " , k=" +
                                                                                    data.Uncertainty.K.ToString()));                                //U,K
                    if (index == -1)
                    {
                        index = i;
                    }//选取不确定度最大的点
                    else if (testData.TestItemOfIndicator.SetPointDatas[index].Uncertainty.Uncertainty.Value < data.Uncertainty.Uncertainty.Value)          
                    {
                        index = i;
                    }
                }

                //单个检定点判定结果
                if (data.Passed.HasValue)
                {
                    // The verdict goes to row 41 as localized pass or fail text. When Passed has
                    // no value, the cell is left out rather than written empty.
                    if (data.Passed.Value)
                        DataInfo.Add(new NPOIValue(sheetName, rowBase + 10, columnBase, LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS")));     //校准点判定结果  
                    else
                        DataInfo.Add(new NPOIValue(sheetName, rowBase + 10, columnBase, LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));  //校准点判定结果      
                }

                // Moves to the unit column of the band, for example from 5 to 6 for the first
                // point. The round-trip blocks below compute their own column from i, so this
                // increment does not shift them.
                columnBase++;
                DataInfo.Add(new NPOIValue(sheetName, rowBase, columnBase, data.TemperatureSetPoint.Unit));                                      //单位   
                // Rows 32 and 33 use the difference unit text, not the temperature unit, because
                // those rows hold the difference tolerance and the difference value.
                DataInfo.Add(new NPOIValue(sheetName, rowBase + 1, columnBase, data.MaxDifferenceUnitStr));                                     //独立测量值引用误差单位          
                DataInfo.Add(new NPOIValue(sheetName, rowBase + 2, columnBase, data.MaxDifferenceUnitStr));                                     //独立测量值引用误差单位              
                DataInfo.Add(new NPOIValue(sheetName, rowBase + 3, columnBase, data.TemperatureSetPoint.Unit));                                  //单位          
                DataInfo.Add(new NPOIValue(sheetName, rowBase + 4, columnBase, data.TemperatureSetPoint.Unit));                                  //单位         
                DataInfo.Add(new NPOIValue(sheetName, rowBase + 5, columnBase, data.TemperatureSetPoint.Unit));                                  //单位 
                DataInfo.Add(new NPOIValue(sheetName, rowBase + 6, columnBase, data.TemperatureSetPoint.Unit));                                  //单位  

                // Each round-trip measurement of a point gets its own vertical block, and the loop
                // stops at the first entry that is not an
                // InfraredEarThermometerRoundTripSetPointData.
                for (int j = 0; j < data.RoundTripSetPointData.Count; j++)
                {
                    //第二次测量结果
                    var secondData = data.RoundTripSetPointData[j] as InfraredEarThermometerRoundTripSetPointData;
                    if (secondData == null)
                    {
                        break;
                    }
                    // Blocks are 85 rows apart and share the point's band. For example, j = 0
                    // starts at row 62 and j = 1 at row 147, both in column 5 when i = 0. The unit
                    // header at column 7 is written only while handling the first point, once for
                    // each round trip.
                    int rowBase2 = 62 + 85 * j, columnBase2 = 5 + 8 * i;
                    if (i == 0)
                        DataInfo.Add(new NPOIValue(sheetName, rowBase2 - 8, 7, secondData.TemperatureSetPoint.Unit));

                    DataInfo.Add(new NPOIValue(sheetName, rowBase2 - 6, columnBase2, secondData.CalibrationPoint.BindingSetPoint));                     //校准点
                    // Ascending readings fill the first four columns of the band and descending
                    // readings fill the next four. Both start at rowBase2, and the helper gets a
                    // copy of it, so its own row moves do not change rowBase2 here.
                    GetData_TestDataSinglePointInfo(DataInfo, secondData.AscSetPointData, sheetName, rowBase2, columnBase2);                    //升序测量数据
                    GetData_TestDataSinglePointInfo(DataInfo, secondData.DescSetPointData, sheetName, rowBase2, columnBase2 + 4);                   //降序测量数据

                    // Jumping 47 rows lines up with the detail area the helper writes after its
                    // readings. For j = 0 this gives row 109, so the cells below go to rows 121,
                    // 123 and 124. Those rows fall between the helper's rows at offsets 11, 13 and
                    // 16, so the two sets of cells do not overlap.
                    rowBase2 += 47;
                    DataInfo.Add(new NPOIValue(sheetName, rowBase2 + 12, columnBase2, secondData.MaxReadingErrorStr));                               //最大示值误差
                    DataInfo.Add(new NPOIValue(sheetName, rowBase2 + 12, columnBase2 + 2, secondData.TemperatureSetPoint.Unit));                      //单位
                    DataInfo.Add(new NPOIValue(sheetName, rowBase2 + 14, columnBase2, secondData.ToleranceOfHysteresisError.BindingString));         //回程误差允许误差
                    DataInfo.Add(new NPOIValue(sheetName, rowBase2 + 14, columnBase2 + 2, secondData.TemperatureSetPoint.Unit));                    //单位
                    DataInfo.Add(new NPOIValue(sheetName, rowBase2 + 15, columnBase2, secondData.HysteresisErrorStr));                                 //回程误差
                    DataInfo.Add(new NPOIValue(sheetName, rowBase2 + 15, columnBase2 + 2, secondData.TemperatureSetPoint.Unit));                   //单位
                }
            }

            // Copies the uncertainty value, its unit and K of the point chosen above into the
            // summary area at rows 8 and 9.
            if (index != -1)
            {
                DataInfo.Add(new NPOIValue(sheetName, 8, 2, testData.TestItemOfIndicator.SetPointDatas[index].UncertaintyString));              //不确定度
                DataInfo.Add(new NPOIValue(sheetName, 8, 3, testData.TestItemOfIndicator.SetPointDatas[index].Uncertainty.Uncertainty.Unit));    //单位
                DataInfo.Add(new NPOIValue(sheetName, 9, 2, testData.TestItemOfIndicator.SetPointDatas[index].Uncertainty.K));                  //K 
            }
            return DataInfo;
        }
        /// <summary>
        /// Appends the cells of one ascending or descending reading block to data and returns that
        /// same list, so callers can ignore the return value. If sPBase is not an
        /// InfraredEarThermometerSetPointData, nothing is added. startRow is the top of the block,
        /// and the detail area starts 47 rows lower.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            var operateSetPoint = sPBase as InfraredEarThermometerSetPointData;
            if (operateSetPoint == null)
                return data;

            //温度标准器测量值
            data.Add(new NPOIValue(sheetName, startRow, startColumn, operateSetPoint.TemperatureSetPoint.Unit));
            // UUT reading i goes to row startRow + 1 + i, and its error text goes two columns to
            // the right. The average then sits at startRow + 21, so the layout leaves room for up
            // to twenty readings before rows collide. Each UUTData entry is read as a
            // SetPointDataValueWithError to get its error text.
            for(int i = 0; i < operateSetPoint.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, operateSetPoint.UUTData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn+2, (operateSetPoint.UUTData[i] as SetPointDataValueWithError).ErrorBindingString));
            }

            //被检表平均值及单位
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, operateSetPoint.UUTAverageString));
            // The change in the UUT's temperature sits next to the UUT average here, and it is
            // also written again in the detail area at offset 11.
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, operateSetPoint.Delta_tString));
                                                                   //被校表温度变化量    
            //黑体示值测量值
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, operateSetPoint.TemperatureSetPoint.Unit));                  //黑体温度测量值单位
            // Reference reading i goes to row startRow + 25 + i, with the matching electrical
            // value and cold-end temperature in the second and third columns to its right. The
            // loop is bounded by RefData.Count, so RefElectricityData and
            // CoolEndRefTemperatureData must each hold at least that many entries.
            for (int i = 0; i < operateSetPoint.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn, operateSetPoint.RefData[i].BindingString));           //黑体温度测量值
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 2, operateSetPoint.RefElectricityData[i].BindingString));           //黑体温度测量值
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 3, operateSetPoint.CoolEndRefTemperatureData[i].BindingString));           //黑体温度测量值
            }
            // The three reference averages share row startRow + 45. With startRow 62 that is row
            // 107, which leaves twenty rows for reference readings from row 87 on.
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, operateSetPoint.RefAverageString));                            //黑体平均值
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2, operateSetPoint.RefElectricityAverageString));                            //黑体平均值
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 3, operateSetPoint.CoolEndRefTemperatureString));                            //黑体平均值
            // Moves the base down 47 rows to the detail area. For example, 62 becomes 109, the
            // same row the caller gets with its own += 47.
            startRow += (25 + 18 + 4);

            // The reference properties use null-conditional access, so when the point has no
            // Reference these cells get null values and are not skipped.
            data.Add(new NPOIValue(sheetName, startRow, startColumn, operateSetPoint.Reference?.DeviceName));                //黑体编号
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, operateSetPoint.NominalRefEValueString));                        //标称黑体辐射率示值
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, operateSetPoint.NominalRefEValueUnitString));                //标称黑体辐射率示值
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, operateSetPoint.RefDCValueString));                             //黑体辐射率实际值            
            // The emissivity unit is shown as the nominal unit over the temperature unit, but only
            // when a nominal emissivity string exists. Otherwise the cell is an empty string.
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 2, string.IsNullOrEmpty(operateSetPoint.NominalRefEValueString) ? string.Empty : 
                string.Format("{0}/{1}", operateSetPoint.NominalRefEValueUnitString, operateSetPoint.TemperatureSetPoint.Unit)));             //黑体辐射率实际值   
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, operateSetPoint.Reference?.TempSensorGraduation));                 //温传器分度号
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, operateSetPoint.Reference?.TempGrade));                           //温传器等级
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, operateSetPoint.Reference?.DeviceNo));                             //温传器编号
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, operateSetPoint.Reference?.CertNo));                               //证书号
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, operateSetPoint.Reference?.DueDate));                              //有效期
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, operateSetPoint.RealTemperatureString));                        //标准设定温度
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 2, operateSetPoint.TemperatureSetPoint.Unit));                  //标准设定温度单位
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 0, operateSetPoint.RealTemperatureDeviationString));            //实际温度偏差
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 1, operateSetPoint.RealTemperatureCorrectionValueString));  //实际温度偏差
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, operateSetPoint.TemperatureSetPoint.Unit));            //实际温度偏差单位
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, operateSetPoint.ToleranceValue.BindingString));            //被校表允许温度误差
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, operateSetPoint.TemperatureSetPoint.Unit));            //被校表允许温度误差单位
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, operateSetPoint.Delta_tString));                            //被校表温度变化量
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, operateSetPoint.TemperatureSetPoint.Unit));                  //被校表温度变化量单位
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, operateSetPoint.Corrected_tString));                       //修正后被校仪表示值
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, operateSetPoint.TemperatureSetPoint.Unit));                  //修正后被校仪表示值
            // The correction shown depends on the reference type. A temperature gauge reference
            // gives RefCorrectionValue, and any other reference type gives ERefCorrectionValue,
            // both with RefDataUnitString as the unit.
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn, operateSetPoint.ReferenceType == TSetPointReferenceType.TemperatureGauge ? operateSetPoint.RefCorrectionValue : operateSetPoint.ERefCorrectionValue));     //温度标准器温度修正值/黑体辐射率修正值 
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 2, operateSetPoint.RefDataUnitString));                      //温度标准器温度修正值/黑体辐射率修正值 
            // The blackbody emissivity comes from the calibration point, read as a
            // GeneralTemperatureTaskCalPointInfo.
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, (operateSetPoint.CalibrationPoint as GeneralTemperatureTaskCalPointInfo).BlackbodyEmissivity));     //黑体辐射率标准值 
            data.Add(new NPOIValue(sheetName, startRow + 18, startColumn, operateSetPoint.BlackbodyCorrectionValueString));               //黑体温度测量值修正值
            data.Add(new NPOIValue(sheetName, startRow + 18, startColumn + 2, operateSetPoint.TemperatureSetPoint.Unit));                  //黑体温度测量值修正值单位
            // The start time, finish time and elapsed time go side by side on row startRow + 19. A
            // missing value becomes a null cell value because of the null-conditional ToString.
            data.Add(new NPOIValue(sheetName, startRow + 19, startColumn, operateSetPoint.StartTestDate?.ToString()));          //测量开始时间
            data.Add(new NPOIValue(sheetName, startRow + 19, startColumn + 1, operateSetPoint.FinishTestDate?.ToString()));     //测量结束时间
            data.Add(new NPOIValue(sheetName, startRow + 19, startColumn + 2, operateSetPoint.TestElapsedTime?.ToString()));    //测量总时间
            return data;
        }

        /// <summary>
        /// Adds the cover-page results for the as-left or as-found data chosen by isAsLeft. Each
        /// result text gets the temperature unit from GetStrValue. The hysteresis result is added
        /// only when the test ran round trips, while the reading error and repeatability results
        /// are always added.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> data = base.GetCoverResultInfo(isAsLeft);
            JJG1164_2019_TestData testData = this.GetTestData(isAsLeft) as JJG1164_2019_TestData;
            if (testData != null)
            {
                data.AddRange(GetCoverParamResult(CoverResultItem.LAB_ERROR, GetStrValue(testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr,testData), isAsLeft, null));
                if(testData.IsRoundTrip)
                    data.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, GetStrValue(testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr, testData), isAsLeft, null));
                data.AddRange(GetCoverParamResult(CoverResultItem.REPEATABILITY_ERROR, GetStrValue(testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr, testData), isAsLeft, null));
            }
            return data;
        }

        /// <summary>
        /// Adds the temperature unit of the first set point to a result text, with no separator
        /// between them. An empty or null value gives an empty string with no unit. If there are no
        /// set points, or the first one is not an InfraredEarThermometerSetPointDataFinalResult,
        /// the value is returned unchanged.
        /// </summary>
        private string GetStrValue(string value, JJG1164_2019_TestData testData )
        {
            if (string.IsNullOrEmpty(value)) return "";
            var p = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault() as InfraredEarThermometerSetPointDataFinalResult;
            if (p != null)
            {
                return value + p.TemperatureSetPoint.Unit.ToString();
            }
            return value;
        }
    }
}
