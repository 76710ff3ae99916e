/*
 * Builds the cell list for a thermohygrometer calibration export sheet by extending the base
 * class's lists of NPOIValue entries, each holding a sheet name, row, column and value. Three
 * overrides return the base result unchanged, and only GetData_TestDataInfo adds cells. It casts
 * the test data to JJF1076_2020_TestData, reads the reading count from the profile and writes one
 * row per set point. The temperature points go from row 38, then the humidity points from row 66
 * and again from row 94. Each row holds set points, readings, averages, correction, collection
 * times and uncertainty figures at fixed column offsets.
 */
using System.Collections.Generic;

using Cal2.SpreadSheet;
using Cal2.SpreadSheet.CertificateTemplate;

using Cal2.MetrologyBase;

using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Uncertainty;

namespace Cal2.Wpf.Business.ExportData {
    /// <summary>
    ///   <para>==干 湿球温度计关键次级校准导出项==</para>
    ///   <para>修订日期：2020-07-27</para>
    /// </summary>
    public class JJF1076_2020_ExportData : ThermohygrometerExportDataBase {
        #region 功能方法_certificateTemplateProcessor
        /// <summary>
        /// Returns the base class's unit-under-test index cells with nothing added.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo() {
            List<NPOIValue> NPOIList = base.GetInfo_UUTInfo_UUTIndexInfo();

            return NPOIList;
        }

        /// <summary>
        /// Returns the base class's calibration result cells with nothing added.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData() {
            List<NPOIValue> NPOIList = base.GetInfo_CalibrationResultData();

            return NPOIList;
        }

        /// <summary>
        /// Returns the base class's test item cells unchanged; the JJF1076_2020 layout adds cells
        /// only in GetData_TestDataInfo.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName) {
            List<NPOIValue> NPOIList = base.GetData_TestItemInfo(testDataBase, sheetName);

            return NPOIList;
        }

        /// <summary>
        /// Starts from the base list and appends every new cell after the base entries, so the
        /// returned list keeps the base cells first.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName) {
            List<NPOIValue> NPOIList = base.GetData_TestDataInfo(testDataBase, sheetName);
            // The as-cast yields null for any other TestDataBase type, and then the base list is
            // returned without any test-point rows.
            JJF1076_2020_TestData JJF1076_2020 = testDataBase as JJF1076_2020_TestData;
            if (JJF1076_2020 == null) { return NPOIList; }

            // info may be null; the null-conditional in the unit cells then short-circuits its
            // whole member chain and writes a null value instead of throwing.
            DigitalThermohygrometerInfo info = this.CalRecord.UUTInfo as DigitalThermohygrometerInfo;
            // profile is dereferenced on the next line without a check, so TestData.Profile must
            // be a ThermohygrometerCalibrationProfile here or a NullReferenceException follows.
            ThermohygrometerCalibrationProfile profile = this.TestData.Profile as ThermohygrometerCalibrationProfile;

            // ReadingTimes sets how many standard readings, UUT readings and collection times are
            // written per row. Every StandardReadingValues, UUTReadingValues and
            // DataCollectionTimes list must hold at least that many entries, or indexing throws.
            // The column gaps leave room for six readings: with 6, standard readings fill columns
            // 3 to 8 and the average sits at 9.
            int reading = profile.ReadingTimes;
            // Each block resets these three before its loop, so no value carries over from one
            // block to the next.
            int yPos_rowIndex, xPos_columnIndex, count_loop;

            // 温度测量结果
            if (JJF1076_2020?.TestItemOfIndication?.TemperatureBindingCollection != null) {
                // Temperature points occupy consecutive rows from 38. The humidity block starts at
                // 66, so more than 28 temperature points would reach rows that the humidity block
                // also writes.
                yPos_rowIndex = 38;
                xPos_columnIndex = 1;
                //标准器-温度测得值 unit
                NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex - 1, xPos_columnIndex, info?.TemperatureMeasureRange.Unit.Discription));
                //标准器-湿度测得值 unit
                NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex - 1, xPos_columnIndex + 1, info?.HumidityMeasureRange.Unit.Discription));

                // An empty collection leaves only the two unit cells written above; a null one
                // skips the whole block, unit cells included.
                count_loop = JJF1076_2020.TestItemOfIndication.TemperatureBindingCollection.Count;
                for (int loop = 0; loop < count_loop; loop++) {
                    //序号
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex - 1, loop + 1));
                    //设定值
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex, JJF1076_2020.TestItemOfIndication.TemperatureBindingCollection[loop].SetPoint));
                    //湿度设定值
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 1, JJF1076_2020.TestItemOfIndication.TemperatureBindingCollection[loop].HumiditySetPoint));

                    //标准器_测得值 标准值	reading
                    for (int i = 0; i < reading; i++) {
                        // Standard readings start two columns right of the set point, so with
                        // xPos_columnIndex 1, reading i goes to column 3 + i.
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 2 + i, JJF1076_2020.TestItemOfIndication.TemperatureBindingCollection[loop].StandardReadingValues[i].TemperatureValue.BindingString));
                    }
                    //标准器_平均值 标准值	标准器测得平均值
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 8, JJF1076_2020.TestItemOfIndication.TemperatureBindingCollection[loop].StandardAverageReadingValue.TemperatureValue.BindingString));

                    //被检仪器_测得值
                    for (int i = 0; i < reading; i++) {
                        // UUT readings start at column 16 (1 + 15), so reading i lands at 16 + i;
                        // the UUT average follows at column 22 and the correction at 23.
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 15 + i, JJF1076_2020.TestItemOfIndication.TemperatureBindingCollection[loop].UUTReadingValues[i].TemperatureValue.BindingString));
                    }
                    //被检仪器_平均值	被检仪器测得平均值
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 21, JJF1076_2020.TestItemOfIndication.TemperatureBindingCollection[loop].UUTAverageReadingValue.TemperatureValue.BindingString));

                    //标准器_修正值 标准值	标准器修正值（只有在被检仪器_平均值不为空格时，此项数据有效，否则显示空格）即：＝被检表示值－标准表示值
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 22, JJF1076_2020.TestItemOfIndication.TemperatureBindingCollection[loop].StandardCorrectionValue.TemperatureValue.BindingString));

                    //测量时间
                    for (int i = 0; i < reading; i++) {
                        // The format uses "HH", the 24-hour clock, so morning and afternoon times
                        // stay distinct in the sheet.
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 29 + i, JJF1076_2020.TestItemOfIndication.TemperatureBindingCollection[loop].DataCollectionTimes[i].ToString("HH:mm:ss")));
                    }

                    //校准装置测量不确定度
                    if (JJF1076_2020.TestItemOfIndication.TemperatureBindingCollection[loop].Uncertainty?.Uncertainty != null) {
                        // Uncertainty cells are written only when a SetPointUncertainty with a
                        // non-null Uncertainty exists; otherwise columns 41 to 45 of this row get
                        // no entry.
                        SetPointUncertainty waterTemp_saturatedWetSetPointUncertainty = JJF1076_2020.TestItemOfIndication.TemperatureBindingCollection[loop].Uncertainty;
                        // Column 41 gets Uncertainty.Value divided by K; for example, 0.2 with K =
                        // 2 gives 0.1. K itself follows in column 42 and the undivided value in
                        // column 43.
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 40, waterTemp_saturatedWetSetPointUncertainty.Uncertainty.Value / waterTemp_saturatedWetSetPointUncertainty.K));
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 41, waterTemp_saturatedWetSetPointUncertainty.K));
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 42, waterTemp_saturatedWetSetPointUncertainty.Uncertainty.Value));
                        // The string form and UncertaintyValue fill columns 44 and 45 as given,
                        // with no formatting applied here.
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 43, waterTemp_saturatedWetSetPointUncertainty.EUncertaintyString));
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 44, waterTemp_saturatedWetSetPointUncertainty.UncertaintyValue));
                    }
                }
            }

            // 湿度测量结果
            if (JJF1076_2020?.TestItemOfIndication?.HumidityBindingCollection != null) {
                // Humidity points use the same column layout as the temperature rows, starting at
                // row 66 and reading the HumidityValue fields and HumidityUncertainty. No unit row
                // is written above them.
                yPos_rowIndex = 66;
                xPos_columnIndex = 1;

                count_loop = JJF1076_2020.TestItemOfIndication.HumidityBindingCollection.Count;
                for (int loop = 0; loop < count_loop; loop++) {
                    //序号
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex - 1, loop + 1));
                    //设定值
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex, JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].SetPoint));
                    //湿度设定值
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 1, JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].HumiditySetPoint));

                    //标准器_测得值 标准值	reading
                    for (int i = 0; i < reading; i++) {
                        // Each humidity reading comes from HumidityValue.BindingString of the
                        // indexed reading, at column 3 + i as in the temperature block.
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 2 + i, JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].StandardReadingValues[i].HumidityValue.BindingString));
                    }
                    //标准器_平均值 标准值	标准器测得平均值
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 8, JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].StandardAverageReadingValue.HumidityValue.BindingString));

                    //被检仪器_测得值
                    for (int i = 0; i < reading; i++) {
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 15 + i, JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].UUTReadingValues[i].HumidityValue.BindingString));
                    }
                    //被检仪器_平均值	被检仪器测得平均值
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 21, JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].UUTAverageReadingValue.HumidityValue.BindingString));

                    //标准器_修正值 标准值	标准器修正值（只有在被检仪器_平均值不为空格时，此项数据有效，否则显示空格）即：＝被检表示值－标准表示值
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 22, JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].StandardCorrectionValue.HumidityValue.BindingString));

                    //测量时间
                    for (int i = 0; i < reading; i++) {
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 29 + i, JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].DataCollectionTimes[i].ToString("HH:mm:ss")));
                    }

                    //校准装置测量不确定度
                    if (JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].HumidityUncertainty?.Uncertainty != null) {
                        SetPointUncertainty waterTemp_saturatedWetSetPointUncertainty = JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].HumidityUncertainty;
                        // Same layout as the temperature block: the value divided by K, then K,
                        // the raw value, the string form and UncertaintyValue, here taken from
                        // HumidityUncertainty.
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 40, waterTemp_saturatedWetSetPointUncertainty.Uncertainty.Value / waterTemp_saturatedWetSetPointUncertainty.K));
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 41, waterTemp_saturatedWetSetPointUncertainty.K));
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 42, waterTemp_saturatedWetSetPointUncertainty.Uncertainty.Value));
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 43, waterTemp_saturatedWetSetPointUncertainty.EUncertaintyString));
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 44, waterTemp_saturatedWetSetPointUncertainty.UncertaintyValue));
                    }
                }

                // A second pass over the same humidity points starts at row 94 with the same
                // columns. It reads the TemperatureValue fields and the Uncertainty property
                // rather than HumidityValue and HumidityUncertainty.
                yPos_rowIndex = 94;
                xPos_columnIndex = 1;
                count_loop = JJF1076_2020.TestItemOfIndication.HumidityBindingCollection.Count;
                for (int loop = 0; loop < count_loop; loop++) {
                    //序号
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex - 1, loop + 1));
                    //设定值
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex, JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].SetPoint));
                    //湿度设定值
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 1, JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].HumiditySetPoint));

                    //标准器_测得值 标准值	reading
                    for (int i = 0; i < reading; i++) {
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 2 + i, JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].StandardReadingValues[i].TemperatureValue.BindingString));
                    }
                    //标准器_平均值 标准值	标准器测得平均值
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 8, JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].StandardAverageReadingValue.TemperatureValue.BindingString));

                    //被检仪器_测得值
                    for (int i = 0; i < reading; i++) {
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 15 + i, JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].UUTReadingValues[i].TemperatureValue.BindingString));
                    }
                    //被检仪器_平均值	被检仪器测得平均值
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 21, JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].UUTAverageReadingValue.TemperatureValue.BindingString));

                    //标准器_修正值 标准值	标准器修正值（只有在被检仪器_平均值不为空格时，此项数据有效，否则显示空格）即：＝被检表示值－标准表示值
                    NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 22, JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].StandardCorrectionValue.TemperatureValue.BindingString));

                    //测量时间
                    for (int i = 0; i < reading; i++) {
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 29 + i, JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].DataCollectionTimes[i].ToString("HH:mm:ss")));
                    }

                    //校准装置测量不确定度
                    if (JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].Uncertainty?.Uncertainty != null) {
                        // As in the other blocks, the uncertainty columns are filled only when
                        // both Uncertainty and its inner Uncertainty value are present.
                        SetPointUncertainty waterTemp_saturatedWetSetPointUncertainty = JJF1076_2020.TestItemOfIndication.HumidityBindingCollection[loop].Uncertainty;
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 40, waterTemp_saturatedWetSetPointUncertainty.Uncertainty.Value / waterTemp_saturatedWetSetPointUncertainty.K));
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 41, waterTemp_saturatedWetSetPointUncertainty.K));
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 42, waterTemp_saturatedWetSetPointUncertainty.Uncertainty.Value));
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 43, waterTemp_saturatedWetSetPointUncertainty.EUncertaintyString));
                        NPOIList.Add(new NPOIValue(sheetName, yPos_rowIndex + loop, xPos_columnIndex + 44, waterTemp_saturatedWetSetPointUncertainty.UncertaintyValue));
                    }
                }
            }

            // The result holds the base cells, then the temperature rows, then the two humidity
            // blocks, in that order.
            return NPOIList;
        }
        #endregion
    }
}
