/*
 * Builds the lists of spreadsheet cell values that fill a calibration certificate and its archive
 * sheets from a JJG160_2007_TestData result, each entry naming a sheet, a row, a column and the
 * value to place there. Most overrides start from the base class's list, append their own cells,
 * and return the base list alone when the test data or UUT info is not the expected type. The
 * calibration-environment override instead starts from an empty list. Certificate cells go to
 * InfoSheetName at fixed positions, while the archive methods write to a sheet the caller chooses.
 * GetData_TestDataInfo lays out one eight-column block per set point and one row block per round
 * trip, handing each ascending and descending pass to GetData_TestDataSinglePointInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Reads the inherited TestData, CalRecord and InfoSheetName; the row and column numbers below
    /// are fixed template positions, so moving a cell in the template means changing the matching
    /// numbers here.
    /// </summary>
    public class JJG160_2007_ExportData : TemperatureExportDataBase, Cal2.Wpf.ModuleBase.ITelveria
    {
         private string _TUnit;

        public string TUnit
        {
            get { return _TUnit; }
            set { _TUnit = value; }
        }
        /// <summary>
        /// 获取被校仪器总体信息数据填充进校准证书模板
        /// </summary>   
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Keeps whatever cells the base class produced and appends the SPRT-specific ones
            // after them.
            List<NPOIValue> data = base.GetInfo_UUTInfo_UUTIndexInfo();
            //被校指示信息
            SPRTInfo uutInfo = CalRecord.UUTInfo as SPRTInfo;
            // When the UUT info is not an SPRTInfo the cast yields null and only the base cells
            // are returned.
            if (uutInfo != null)
            {
                // The five values go down column 3 on every second row: 13, 15, 17, 19 and 21.
                data.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.Accuracy));
                data.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfo.Graduation));
                // WireType is read without a null check, so it must be set on any SPRTInfo that
                // reaches this point.
                data.Add(new NPOIValue(InfoSheetName, 17, 3, uutInfo.WireType.RTDName));
                data.Add(new NPOIValue(InfoSheetName, 19, 3, uutInfo.HRType));
                data.Add(new NPOIValue(InfoSheetName, 21, 3, uutInfo.LRType));
            }
            return data;
        }
        /// <summary>
        /// 获取校准环境信息中的温控设备数据
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            // Starts from an empty list rather than the base result, so no base-class cells are
            // exported for this section.
            List<NPOIValue> data = new List<NPOIValue>();
            // This method requires TestData to be a JJG160_2007_TestData, because the cast result
            // is used directly on the next lines.
            JJG160_2007_TestData testData = TestData as JJG160_2007_TestData;
            // Column 15, rows 3, 7, 9 and 11, holds the set-point unit, the cycle count, the group
            // count and the number of set points.
            data.Add(new NPOIValue(InfoSheetName, 3, 15, testData.SetPointUnitString));
            data.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            data.Add(new NPOIValue(InfoSheetName, 9, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Groups));
            // This count equals the number of rows GetInfo_CalibrationResultData fills from row 3
            // in column 43.
            data.Add(new NPOIValue(InfoSheetName, 11, 15, testData.TestItemOfIndicator.SetPointDatas.Count));
            return data;
        }
        /// <summary>
        /// 获取校准结果信息的校准结论
        /// </summary>    
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Base result cells come first, and the status and result cells are appended after
            // them.
            List<NPOIValue> data = base.GetInfo_CalibrationResultInfo();

            //基础信息数据
            JJG160_2007_TestData testData = TestData as JJG160_2007_TestData;
            // If TestData is not the JJG160_2007 type, nothing is appended and only the base cells
            // are returned.
            if (testData != null)
            {
                // Status strings fill column 39 from row 9 on every second row, so the eleven
                // statuses take rows 9, 11, … up to 29.
                int startRow = 9, startColumn = 39;
                //校准结论
                data.Add(new NPOIValue(InfoSheetName, startRow, startColumn, testData.TestItemOfIndicator.TestItemStatus.GetExportString()));    //校准结论
                data.Add(new NPOIValue(InfoSheetName, startRow + 2, startColumn, testData.TestItemOfIndicator.TestItemOfReadingError.TestItemStatus.GetExportString()));  //示值误差
                data.Add(new NPOIValue(InfoSheetName, startRow + 4, startColumn, testData.TestItemOfIndicator.TestItemOfHysteresisError.TestItemStatus.GetExportString()));  //滞后误差
                data.Add(new NPOIValue(InfoSheetName, startRow + 6, startColumn, testData.TestItemOfIndicator.TestItemOfDataDifference.TestItemStatus.GetExportString()));   //示值重复性
                data.Add(new NPOIValue(InfoSheetName, startRow + 8, startColumn, testData.TestItemOfIndicator.TestItemOfVolatility.TestItemStatus.GetExportString()));      //示值稳定性
                data.Add(new NPOIValue(InfoSheetName, startRow + 10, startColumn, testData.TestItemOfAppearanceCheck.TestItemStatus.GetExportString()));     //外观及工作正常性检查
                data.Add(new NPOIValue(InfoSheetName, startRow + 12, startColumn, testData.TestItemOfStability.TestItemStatus.GetExportString()));     //稳定性
                data.Add(new NPOIValue(InfoSheetName, startRow + 14, startColumn, testData.TestItemOfAnnealing.TestItemStatus.GetExportString()));     //退火过程
                data.Add(new NPOIValue(InfoSheetName, startRow + 16, startColumn, testData.TestItemOfSelfHeatingEffect.TestItemStatus.GetExportString()));  //自热效应
                data.Add(new NPOIValue(InfoSheetName, startRow + 18, startColumn, testData.TestItemOfThermalPotential.TestItemStatus.GetExportString()));  //热电势
                data.Add(new NPOIValue(InfoSheetName, startRow + 20, startColumn, testData.TestItemOfInsulationResistance.TestItemStatus.GetExportString()));

                //结果数据
                startRow = startRow + 24;
                // startRow is now 33 (9 + 24), so result values fill rows 33 to 55 on every second
                // row, and rows 31 and 32 stay unwritten after the last status at 29.
                data.Add(new NPOIValue(InfoSheetName, startRow, startColumn, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));          //示值误差
                // Each tolerance sits two rows below its measured error, for example the reading
                // error at 33 and its tolerance at 35.
                data.Add(new NPOIValue(InfoSheetName, startRow + 2, startColumn, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                data.Add(new NPOIValue(InfoSheetName, startRow + 4, startColumn, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));     //滞后误差
                data.Add(new NPOIValue(InfoSheetName, startRow + 6, startColumn, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                data.Add(new NPOIValue(InfoSheetName, startRow + 8, startColumn, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));     //示值重复性
                data.Add(new NPOIValue(InfoSheetName, startRow + 10, startColumn, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                data.Add(new NPOIValue(InfoSheetName, startRow + 12, startColumn, testData.TestItemOfIndicator.TestItemOfVolatility.ErrorStr));      //示值稳定性
                data.Add(new NPOIValue(InfoSheetName, startRow + 14, startColumn, testData.TestItemOfIndicator.TestItemOfVolatility.Tolerance.BindingString));
                // A NaN resistance becomes an empty string so the cell stays blank instead of
                // showing NaN text; any other value uses double.ToString, which follows the
                // current culture.
                data.Add(new NPOIValue(InfoSheetName, startRow + 16, startColumn, Double.IsNaN(testData.TestItemOfInsulationResistance.Value) ? "" : testData.TestItemOfInsulationResistance.Value.ToString()));

                // The thermal potential gets the same NaN blanking, at row 51.
                data.Add(new NPOIValue(InfoSheetName, startRow + 18, startColumn, Double.IsNaN(testData.TestItemOfThermalPotential.Value) ? "" : testData.TestItemOfThermalPotential.Value.ToString()));

                data.Add(new NPOIValue(InfoSheetName, startRow + 20, startColumn, testData.TestItemOfSelfHeatingEffect.ErrorStr));  //自热效应

                // The Rtp string goes to row 55, and the output unit goes to the very next row, 56
                // (startRow + 23), which breaks the every-second-row pattern.
                data.Add(new NPOIValue(InfoSheetName, startRow + 22, startColumn, testData.TestItemOfIndicator.RtpSring));

                //输出量纲
                data.Add(new NPOIValue(InfoSheetName, startRow + 23, startColumn, testData.DUTOutputSingalUnitString));
            }

            return data;
        }
        /// <summary>
        /// 获取附件数据中的校准数据
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            // The set-point tables are appended after the base class's result-data cells.
            List<NPOIValue> data = base.GetInfo_CalibrationResultData();
            //核心校准数据
            JJG160_2007_TestData testData = TestData as JJG160_2007_TestData;
            // For any other test data type, only the base cells are returned.
            if (testData == null)
                return data;
            // Writes one row per set point from row 3: column 43 holds the set-point value, 44 the
            // real temperature, 45 the average and 46 the W string. For example, three set points
            // fill rows 3 to 5.
            int startRow = 3, startColumn = 43;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                data.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn, testData.TestItemOfIndicator.SetPointDatas[i].TemperatureSetPoint.Value));
                // Every set point must be an SPRTSetPointDataFinalResult. For any other type the
                // cast gives null and the property read throws.
                data.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 1, (testData.TestItemOfIndicator.SetPointDatas[i] as SPRTSetPointDataFinalResult).RealTemperatureString));
                data.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 2, (testData.TestItemOfIndicator.SetPointDatas[i] as SPRTSetPointDataFinalResult).AverageString));
                data.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 3, (testData.TestItemOfIndicator.SetPointDatas[i] as SPRTSetPointDataFinalResult).WString));
            }

            // A second table starts at row 39, column 45, below the per-set-point rows.
            startRow = 39;
            startColumn = 45;
            // Seven fixed set-point values, one per row from 39 to 45 in this order. Each gets a
            // row whether or not the calibration used it.
            List<double> fixedpoints = new List<double> { -189.344, -38.834, 29.765, 156.599, 231.928, 419.527, 660.323 };
            for (int i = 0; i < fixedpoints.Count; i++)
            {
                // Matching uses exact double equality, so a set point counts only when its stored
                // value equals the literal exactly; 29.7650001 would not match 29.765. If several
                // set points share a value, the first one is used.
                var item = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.TemperatureSetPoint.Value == fixedpoints[i]);
                if (item != null)
                {
                    // A matched point writes its W string in column 45 and a flag of 1 in column
                    // 46.
                    data.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn, (item as SPRTSetPointDataFinalResult).WString));
                    data.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 1, 1));
                }
                else
                {
                    // An unmatched point writes only the 0 flag, and its W cell in column 45 is
                    // not written.
                    data.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 1, 0));
                }
            }

            // Indexing parameters start at row 46 (39 + 7), with the key in column 43 (45 − 2) and
            // the value in column 45. The loop count comes from IndexingParameterSet but the cells
            // come from IndexingParameterSetString, so the string list needs at least as many
            // entries.
            for (int i = 0; i < testData.TestItemOfIndicator.IndexingParameterSet.Count; i++)
            {
                data.Add(new NPOIValue(InfoSheetName, startRow + 7 + i, startColumn - 2, testData.TestItemOfIndicator.IndexingParameterSetString[i].Key));
                data.Add(new NPOIValue(InfoSheetName, startRow + 7 + i, startColumn, testData.TestItemOfIndicator.IndexingParameterSetString[i].Value));
            }
            //速冷用
            data.Add(new NPOIValue(InfoSheetName, 46, 46, (testData.TestItemOfIndicator.IndexingParameterSet.Count - 1)));
            //自热效应电压
            data.Add(new NPOIValue(InfoSheetName, 51, 45, testData.TestItemOfSelfHeatingEffect.ErrorStr));
            return data;
        }
        /// <summary>
        /// 获取归档数据中的项目相关数据
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // Archive item cells are appended after the base class's entries for the same sheet.
            List<NPOIValue> data = base.GetData_TestItemInfo(testDataBase, sheetName);
            //核心校准数据
            JJG160_2007_TestData testData = testDataBase as JJG160_2007_TestData;
            // Only JJG160_2007 data adds cells; for other types the base archive cells are
            // returned unchanged.
            if (testData != null)
            {
                // Values run down column 2 from row 2, one row each, with units in column 3 where
                // a unit is given. The statuses later reuse rows from 2 in column 6.
                int startRow = 2, startColumn = 2;
                data.Add(new NPOIValue(sheetName, startRow, startColumn, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));          //示值误差
                data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));      //滞后误差
                data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));      //示值重复性
                data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, testData.TestItemOfIndicator.TestItemOfVolatility.ErrorStr));       //示值稳定性
                data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, testData.TestItemOfIndicator.TestItemOfVolatility.Tolerance.BindingString));
                // NaN is blanked here as on the certificate, and the resistance unit goes in the
                // next column.
                data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, Double.IsNaN(testData.TestItemOfInsulationResistance.Value) ? "" : testData.TestItemOfInsulationResistance.Value.ToString()));
                data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 1, testData.TestItemOfInsulationResistance.Unit));

                data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, testData.TestItemOfThermalPotential.Value));
                data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 1, testData.TestItemOfThermalPotential.Unit));

                data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, testData.TestItemOfSelfHeatingEffect.ErrorStr));  //自热效应
                data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 1, "mk"));

                // Row 13 holds the Rtp string, with the DUT output unit beside it.
                data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, testData.TestItemOfIndicator.RtpSring));      //标准器温度
                data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 1,testData.DUTOutputSingalUnitString));
                
                // Statuses restart at row 2 in column 6: the overall conclusion first, then ten
                // item statuses down to row 12.
                startColumn = 6;
                data.Add(new NPOIValue(sheetName, startRow + 0, startColumn, testData.TestItemOfIndicator.TestItemStatus.GetExportString()));       //校准结论
                data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, testData.TestItemOfIndicator.TestItemOfReadingError.TestItemStatus.GetExportString()));
                data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, testData.TestItemOfIndicator.TestItemOfHysteresisError.TestItemStatus.GetExportString()));
                data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, testData.TestItemOfIndicator.TestItemOfDataDifference.TestItemStatus.GetExportString()));
                data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, testData.TestItemOfIndicator.TestItemOfVolatility.TestItemStatus.GetExportString()));
                data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, testData.TestItemOfAppearanceCheck.TestItemStatus.GetExportString()));
                data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, testData.TestItemOfStability.TestItemStatus.GetExportString()));
                data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, testData.TestItemOfAnnealing.TestItemStatus.GetExportString()));
                data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, testData.TestItemOfSelfHeatingEffect.TestItemStatus.GetExportString()));  //自热效应
                data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, testData.TestItemOfThermalPotential.TestItemStatus.GetExportString()));   //热电势
                data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, testData.TestItemOfInsulationResistance.TestItemStatus.GetExportString()));

                //分度参数信息
                List<string> str = new List<string>();
                // Collects every indexing parameter except the one whose key is exactly "Rtp"
                // (case-sensitive), each as "Key = Value".
                for (int i = 0; i < testData.TestItemOfIndicator.IndexingParameterSetString.Count; i++)
                {
                    if (testData.TestItemOfIndicator.IndexingParameterSetString[i].Key != "Rtp")
                    {
                        str.Add(testData.TestItemOfIndicator.IndexingParameterSetString[i].Key + " = " +
                            testData.TestItemOfIndicator.IndexingParameterSetString[i].Value);
                    }
                }
                // The entries are joined with four spaces into one cell at row 15, column 8. For
                // example, A=1, Rtp=100, B=2 give "A = 1    B = 2", and no parameters give an
                // empty string.
                data.Add(new NPOIValue(sheetName, 15, 8, string.Join("    ", str.ToArray())));
            }
            return data;
        }
        /// <summary>
        /// 获取归档数据中的校准数据
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Per-set-point archive cells are appended after the base class's entries.
            List<NPOIValue> data = base.GetData_TestDataInfo(testDataBase, sheetName);
            //核心校准数据
            JJG160_2007_TestData testData = testDataBase as JJG160_2007_TestData;
            // For any other test data type, only the base cells are returned.
            if (testData == null)
                return data;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                // Each set point must be an SPRTSetPointDataFinalResult; otherwise this is null
                // and the first property read below throws.
                SPRTSetPointDataFinalResult setPointDatas = testData.TestItemOfIndicator.SetPointDatas[i] as SPRTSetPointDataFinalResult;
                // The block column is 5 + 8·i, so the first set point is at column 5, the second
                // at 13 and the third at 21. startRow is declared inside the loop, so round-trip
                // changes do not carry into the next set point.
                int startRow = 31, startColumn = 5 + 8 * i;
                // The temperature unit is written once, from the first set point, to rows 26 and
                // 54 in column 7. With no set points, these cells are not written.
                if (i == 0)
                {
                    data.Add(new NPOIValue(sheetName, 26, 7, setPointDatas.TemperatureSetPoint.Unit.Display));
                    data.Add(new NPOIValue(sheetName, 54, 7, setPointDatas.TemperatureSetPoint.Unit.Display));
                }
                // Row 28 holds this set point's header, and the summary rows follow from 31 to 43.
                data.Add(new NPOIValue(sheetName, 28, startColumn, setPointDatas.CalibrationPoint.BindingSetPoint));
                
                // Summary rows pair a value in the block's first column with its unit in the
                // column beside it.
                data.Add(new NPOIValue(sheetName, startRow + 0, startColumn, setPointDatas.AverageString));
                data.Add(new NPOIValue(sheetName, startRow + 0, startColumn + 1, testData.DUTOutputSingalUnitString));

                data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, setPointDatas.WString));

                //当前设定点的允许限差
                data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, setPointDatas.ToleranceOfDifference.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 1, setPointDatas.MaxDifferenceUnitStr));

                //当前设定点的最大误差
                data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, setPointDatas.DifferenceString));
                data.Add(new NPOIValue(sheetName, startRow + 3, startColumn + 1, setPointDatas.MaxDifferenceUnitStr));

                //当前设定点的允许限差
                data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, setPointDatas.ToleranceOfMaxReadingError.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 4, startColumn + 1, setPointDatas.MaxReadingErrorUnitStr));
                //当前设定点的最大误差
                data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, setPointDatas.MaxReadingErrorStr));
                data.Add(new NPOIValue(sheetName, startRow + 5, startColumn + 1, setPointDatas.MaxReadingErrorUnitStr));

                //当前设定点的允许限差
                data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, setPointDatas.ToleranceOfHysteresisError.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 6, startColumn + 1, setPointDatas.MaxHysteresisErrorUnitStr));
                //当前设定点的最大误差
                data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, setPointDatas.HysteresisErrorStr));
                data.Add(new NPOIValue(sheetName, startRow + 7, startColumn + 1, setPointDatas.MaxHysteresisErrorUnitStr));



                //当前设定点的允许限差
                data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, setPointDatas.ToleranceOfMaxVolatility.BindingString));
                // The volatility tolerance and maximum take the literal "mK" as their unit rather
                // than a unit string from the data.
                data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 1, "mK"));
                //当前设定点的最大误差
                data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, setPointDatas.MaxVolatilityStr));
                data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 1, "mK"));


                //项目参与指数计算
                data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, (setPointDatas.CalibrationPoint as GeneralTemperatureTaskCalPointInfo).IsParticipateInIndexing ? LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SPRT_PARTICIPATEINGRADING") : LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SPRT_NOTPARTICIPATEINGRADING")));

                // The real temperature goes to row 42. The row above holds one of two localized
                // texts chosen by IsParticipateInIndexing, which requires CalibrationPoint to be a
                // GeneralTemperatureTaskCalPointInfo.
                data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, setPointDatas.RealTemperatureString));

                //校准设定点结论状态
                CalibrationRecordTestItemStatus status = CalibrationRecordTestItemStatus.UnPass;
                // Passed is nullable, so only an explicit true gives Pass; both null and false
                // export as UnPass at row 43.
                if (setPointDatas.Passed.HasValue && setPointDatas.Passed.Value)
                    status = CalibrationRecordTestItemStatus.Pass;
                data.Add(new NPOIValue(sheetName, startRow + 12, startColumn, GetCalItemSettingTxt(status, "Conclusion", true)));


                //往返校准数据
                for (int j = 0; j < setPointDatas.RoundTripSetPointData.Count; j++)
                {
                    // Round trips are exported in list order. The first entry that is not an
                    // SPRTRoundTripSetPointData ends the loop, so later entries are skipped even
                    // if they have the right type.
                    SPRTRoundTripSetPointData rs = setPointDatas.RoundTripSetPointData[j] as SPRTRoundTripSetPointData;
                    if (rs == null)
                    {
                        break;
                    }
                    // Each round trip starts 110 rows lower: row 62 for the first, 172 for the
                    // second and 282 for the third. Assigning here rather than adding keeps the +=
                    // 47 below from piling up across round trips.
                    startRow = 62 + 110 * j;
                    
                    // The round trip's set-point header goes six rows above its block, for example
                    // row 56 for the first.
                    data.Add(new NPOIValue(sheetName, startRow -6, startColumn, rs.CalibrationPoint.BindingSetPoint));

                    // The ascending pass uses the block's first four columns and the descending
                    // pass the next four, for example columns 5–8 and 9–12 for the first set
                    // point, which fills its eight-column block. A null direction leaves its
                    // columns unwritten.
                    if (rs.AscSetPointData != null)
                    GetData_TestDataSinglePointInfo(data, rs.AscSetPointData, sheetName, startRow, startColumn);
                    if (rs.DescSetPointData != null)
                        GetData_TestDataSinglePointInfo(data, rs.DescSetPointData, sheetName, startRow, startColumn+ 4);

                    
                    // Skips past the 47-row reading section written by
                    // GetData_TestDataSinglePointInfo, so the hysteresis rows land 61 and 62 rows
                    // below the block start.
                    startRow += 47;

                    //当前设定点的允许重复性
                    data.Add(new NPOIValue(sheetName, startRow + 14, startColumn, rs.ToleranceOfHysteresisError.BindingString));
                    // The unit goes two columns to the right, the same unit column the helper uses
                    // in its derived rows.
                    data.Add(new NPOIValue(sheetName, startRow + 14, startColumn + 2, rs.TemperatureSetPoint.Unit));

                    //当前设定点的最大误差
                    data.Add(new NPOIValue(sheetName, startRow + 15, startColumn, rs.HysteresisErrorStr));
                    data.Add(new NPOIValue(sheetName, startRow + 15, startColumn + 2, rs.TemperatureSetPoint.Unit));
                }
            }
            return data;
        }

        /// <summary>
        /// 获取归档数据中的单个设定点的校准数据
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            // Appends to the list it is given and returns that same list. If sPBase is not an
            // SPRTSetPointDataBase, nothing is added.
            SPRTSetPointDataBase sp = sPBase as SPRTSetPointDataBase;
            if (sp == null)
                return data;
            // The header row holds units for the four reading columns. They come from the export's
            // TestData rather than from the set point, so TestData must be a TemperatureTestData.
            data.Add(new NPOIValue(sheetName, startRow, startColumn, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 1, sp.TemperatureSetPoint.Unit.Display));

            data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 3, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
            // UUT readings start on the row below the header. All four lists are read at the same
            // index, so the temperature, electricity and Rtp lists must be at least as long as
            // UUTData.
            for (int i = 0; i < sp.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, sp.UUTData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 1, sp.UUTTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 2, sp.UUTElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 3, sp.RtpData[i].BindingString));
            }
            // Averages sit 21 rows below the header, so up to 20 readings fit in rows +1 to +20; a
            // 21st reading would land on the average row.
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, sp.UUTAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 1, sp.UUTTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, sp.UUTElectricityAverage));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 3, sp.Rtp2String));

            // The reference section header is at +24. A null Reference leaves the electric unit
            // cell value null.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, sPBase.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 1, sp.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 2, sp.Reference?.ElectricUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 3, sp.TemperatureSetPoint.Unit));
            // Reference readings start at +25, with four parallel lists indexed together. The
            // averages at +45 leave room for 20 readings.
            for (int i = 0; i < sPBase.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn, sPBase.RefData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 1, sPBase.RefTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 2, sPBase.RefElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 3, sPBase.CoolEndRefTemperatureData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, sPBase.RefAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 1, sPBase.RefTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2, sPBase.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 3, sPBase.CoolEndRefTemperatureString));


            // Derived results start 47 rows below the block start. For example, a block at row 62
            // puts the W string at row 109.
            startRow += 47;

            data.Add(new NPOIValue(sheetName, startRow + 0, startColumn, sp.WString));
            // From here on, a value sits in the block's first column and its unit two columns to
            // the right.
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sp.RtpString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sp.HydrostaticCorrectionValue));
            
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sp.HydrostaticCorrectionParameter));

            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sp.Rtp1));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn + 2, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sp.Rtp2String));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn + 2, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sp.SelfHeatingEffectUnder1mAString));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn + 2, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, sp.SelfHeatingEffectUnder2mAString));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn + 2, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, sp.ToleranceValueOfSelfHeatingEffect.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 2, "mK"));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, sp.SelfHeatingEffectString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2,"mK"));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, sp.ToleranceValueOfVolatility.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, "mK"));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, sp.MaxVolatilityString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, "mK"));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn, sp.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 2, sp.CalibrationPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, sp.DeltaString_t));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, sp.CalibrationPoint.Unit));
            // Offsets 14 and 15 are skipped. The caller writes the round-trip hysteresis tolerance
            // and error into those rows, in the ascending block's columns.
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn, sp.EUUTCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 2, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
            // Reference details in rows +17 to +25 are written only when a reference device
            // exists; otherwise those cells are not written.
            if (sp.Reference != null)
            {
                data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, sp.Reference.DeviceName));
                data.Add(new NPOIValue(sheetName, startRow + 18, startColumn, sPBase.NominalRefEValueString));
                data.Add(new NPOIValue(sheetName, startRow + 18, startColumn + 2, sPBase.NominalRefEValueUnitString));
                data.Add(new NPOIValue(sheetName, startRow + 19, startColumn, sPBase.RefDCValueString));
                // The sensitivity unit is built as reference unit over temperature unit, so "mV"
                // and "°C" give "mV/°C". It is empty when the nominal reference value string is
                // null or empty.
                data.Add(new NPOIValue(sheetName, startRow + 19, startColumn + 2, string.IsNullOrEmpty(sPBase.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}",
                    sPBase.NominalRefEValueUnitString, sp.TemperatureSetPoint.Unit)));
                data.Add(new NPOIValue(sheetName, startRow + 20, startColumn, sp.Reference.TempSensorGraduation));
                data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, sp.Reference.TempGrade));
                data.Add(new NPOIValue(sheetName, startRow + 22, startColumn, sp.Reference.DeviceNo));
                data.Add(new NPOIValue(sheetName, startRow + 23, startColumn, sp.Reference.CertNo));
                data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, sp.Reference.DueDate));
                data.Add(new NPOIValue(sheetName, startRow + 25, startColumn, sPBase.ERefCorrectionValueString));
                data.Add(new NPOIValue(sheetName, startRow + 25, startColumn + 2, sPBase.NominalRefEValueUnitString));
            }
            // Null-conditional reads leave the cell value null when EReference, either date or the
            // elapsed time is missing.
            data.Add(new NPOIValue(sheetName, startRow + 26, startColumn, sp.EReference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 27, startColumn, sp.RealTemperatureString));
            // Start date, finish date and elapsed time share row +28 in three adjacent columns,
            // each formatted with its default ToString.
            data.Add(new NPOIValue(sheetName, startRow + 28, startColumn, sp.StartTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 28, startColumn + 1, sp.FinishTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 28, startColumn + 2, sp.TestElapsedTime?.ToString()));
            return data;
        }

        /// <summary>
        /// 获取封面单次校准结果数据
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            // Cover cells are appended after the base class's cover results for the same isAsLeft
            // selection.
            List<NPOIValue> data = base.GetCoverResultInfo(isAsLeft);
            // GetTestData selects the data set by isAsLeft. If that set is not the JJG160_2007
            // type, only the base cells are returned.
            JJG160_2007_TestData testData = (GetTestData(isAsLeft) as JJG160_2007_TestData);
            // Adds the indicator-error and repeatability results, each passed through GetStrValue
            // so the first set point's unit is attached.
            if (testData != null)
            {
                //b)示值误差mK：
                data.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, GetStrValue(testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr,testData), isAsLeft));
                //c)示值变动性mK：
                data.AddRange(GetCoverParamResult(CoverResultItem.REPEATABILITY_ERROR, GetStrValue(testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr,testData), isAsLeft));
            }
            return data;
        }

        private string GetStrValue(string value,JJG160_2007_TestData testData)
        {
            // A null or empty error string returns "", so a missing result does not show up as a
            // bare unit.
            if (string.IsNullOrEmpty(value))
                return "";
            // The unit comes from the first set point only. For example, "0.5" with a unit display
            // of "mK" gives "0.5mK". With no set points, or a first entry of another type, the
            // value is returned unchanged.
            var item = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault() as SPRTSetPointDataFinalResult;
            if (item != null)
            {
                return value + item.TemperatureSetPoint.Unit.Display;
            }
            return value;
        }
    }
}
