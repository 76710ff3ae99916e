/*
 * Builds the spreadsheet cells for a JJG002_2015 temperature-indicator record by overriding the
 * hooks of TemperatureExportDataBase. Each cell is an NPOIValue holding a sheet name, a row, a
 * column and a value. Most overrides first take the base list and then append cells at fixed
 * coordinates read from the JJG002_2015_TestData held in TestData, so the row and column numbers
 * must match the certificate template. GetData_TestDataInfo walks every set point and each of its
 * round trips, and calls GetData_TestDataSinglePointInfo once for the ascending data and once for
 * the descending data. GroupBinding must be set before each of those calls, because the
 * single-point writer reads it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.Util;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.TestItem;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 温度指示仪表检定规程导出模型处理
    /// </summary>
    public class JJG002_2015_ExportData : TemperatureExportDataBase
    {
        #region Private Variables
        /// <summary>
        /// Holds the group binding string of the round trip being exported. GetData_TestDataInfo
        /// writes it just before calling GetData_TestDataSinglePointInfo, which passes it on to
        /// GetRTDTypeExtendedInformation. After the export it still holds the value of the last
        /// round trip.
        /// </summary>
        private string _GroupBinding = "";
        #endregion
        #region Public Properties
        /// <summary>
        /// A plain accessor over _GroupBinding with no validation, so null can be stored.
        /// </summary>
        public string GroupBinding
        {
            get { return _GroupBinding; }
            set { _GroupBinding = value; }
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Appends device details in column 3 of the info sheet, on odd rows 13 to 27. Accuracy and
        /// sub-type are added for any TemperatureUUTInfo. Rows 17 to 27 are filled only when the
        /// device is an RTDInfo. When the cast fails, the base list is returned unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> UUTData = base.GetInfo_UUTInfo_UUTIndexInfo();
            TemperatureUUTInfo uutInfo = CalRecord.UUTInfo as TemperatureUUTInfo;
            if (uutInfo != null)
            {
                UUTData.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo?.Accuracy));
                UUTData.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfo?.SubUUTType));
                if (uutInfo is RTDInfo)
                {
                    UUTData.Add(new NPOIValue(InfoSheetName, 17, 3, (uutInfo as RTDInfo)?.ComponentType));
                    UUTData.Add(new NPOIValue(InfoSheetName, 19, 3, (uutInfo as RTDInfo)?.WireType));
                    // Lead resistance goes to row 21 only for the Wire2 and Wire2To4 wire types.
                    // It is rounded to TestData.UUTDecimalDigits, so a value of 0.1234 with 2
                    // digits is written as 0.12.
                    if ((uutInfo as RTDInfo)?.WireType == RTDWireType.Wire2 || (uutInfo as RTDInfo)?.WireType == RTDWireType.Wire2To4)
                        UUTData.Add(new NPOIValue(InfoSheetName, 21, 3, CalculatorWithDigitsRound.RoundDouble((uutInfo as RTDInfo).LeadResistanceValue, TestData.UUTDecimalDigits)));
                    if (uutInfo.Accuracy != null)
                    {
                        // Uses exact floating-point equality, so only an Accuracy stored as
                        // exactly 0.2 selects the AIRTEMPERATURE string. Any other value, for
                        // example 0.5, selects the GROUNDTEMPERATURE string.
                        var grade = uutInfo.Accuracy.Value == 0.2 ? LanguageHelper.Instance.GetString("LANG_COMMON_TEMPERATURE_AIRTEMPERATURE") : LanguageHelper.Instance.GetString("LANG_COMMON_TEMPERATURE_GROUNDTEMPERATURE");
                        UUTData.Add(new NPOIValue(InfoSheetName, 23, 3, grade));
                    }
                    // R0 is read through ?., so a null RTDTechnicalIndicator yields a null cell
                    // value rather than an exception.
                    UUTData.Add(new NPOIValue(InfoSheetName, 25, 3, (uutInfo as RTDInfo).RTDTechnicalIndicator?.R0));
                    // Turns the number of resolution digits into a step size. For example, a
                    // Resolution of 3 gives 10^-3 = 0.001.
                    UUTData.Add(new NPOIValue(InfoSheetName, 27, 3, Math.Pow(10, (-1) * uutInfo.Resolution)));
                }
            }
            return UUTData;
        }

        /// <summary>
        /// Starts from an empty list instead of the base result and writes configuration values
        /// into column 15, rows 3 to 15. It needs TestData to be a JJG002_2015_TestData whose
        /// Profile is a TemperatureCalibrationProfile, because both casts are dereferenced without
        /// checks.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> result = new List<NPOIValue>();

            JJG002_2015_TestData testData = TestData as JJG002_2015_TestData;
            result.Add(new NPOIValue(InfoSheetName, 3, 15, testData.SetPointUnitString));
            result.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            // ToString on the division method writes the enum member's name, not a localized
            // label.
            result.Add(new NPOIValue(InfoSheetName, 9, 15, (testData.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            result.Add(new NPOIValue(InfoSheetName, 11, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Groups));
            result.Add(new NPOIValue(InfoSheetName, 13, 15, testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            // Writes how many set points the indicator test item holds, counting all of them,
            // including any that are not RTD results.
            result.Add(new NPOIValue(InfoSheetName, 15, 15, testData.TestItemOfIndicator.SetPointDatas.Count));
            return result;
        }

        /// <summary>
        /// Adds result cells in column 39 of the info sheet. It first writes the error and
        /// tolerance cells at rows 25, 27, 39, 41, 43 and 45, which are offsets from 21. It then
        /// writes the four item settings at rows 7, 9, 11 and 13, with their notes beside them. If
        /// TestData is not a JJG002_2015_TestData, only the base list is returned.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> result = base.GetInfo_CalibrationResultInfo();
            JJG002_2015_TestData testData = TestData as JJG002_2015_TestData;
            if (testData != null)
            {
                int row = 21;
                int column = 39;
                result.Add(new NPOIValue(InfoSheetName, row + 4, column, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                result.Add(new NPOIValue(InfoSheetName, row + 6, column, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                result.Add(new NPOIValue(InfoSheetName, row + 18, column, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                result.Add(new NPOIValue(InfoSheetName, row + 20, column, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                result.Add(new NPOIValue(InfoSheetName, row + 22, column, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                result.Add(new NPOIValue(InfoSheetName, row + 24, column, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                // Resets the base row, so the settings block starts at row 7 while the column
                // stays 39.
                row = 7;
                result.Add(new NPOIValue(InfoSheetName, row, column, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                result.Add(new NPOIValue(InfoSheetName, row + 2, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                result.Add(new NPOIValue(InfoSheetName, row + 4, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                result.Add(new NPOIValue(InfoSheetName, row + 6, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));

                // Each note goes one column to the right of its setting text, in column 40 on the
                // same row.
                result.Add(new NPOIValue(InfoSheetName, row, column + 1, testData.TestItemOfAppearanceCheck.Note));//备注信息
                result.Add(new NPOIValue(InfoSheetName, row + 2, column + 1, testData.TestItemOfIndicator.TestItemOfReadingError.Note));
                result.Add(new NPOIValue(InfoSheetName, row + 4, column + 1, testData.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                result.Add(new NPOIValue(InfoSheetName, row + 6, column + 1, testData.TestItemOfIndicator.TestItemOfDataDifference.Note));
            }
            return result;
        }

        /// <summary>
        /// Lists each set point down column 43 from row 3, so set point i lands on row 3 + i. The
        /// rounded e of that point's ascending reading goes beside it in column 44. For example,
        /// the third set point goes to row 5.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            List<NPOIValue> result = base.GetInfo_CalibrationResultData();

            JJG002_2015_TestData testData = TestData as JJG002_2015_TestData;
            if (testData == null) return result;

            int row = 3;
            int column = 43;
            // Stops at the first set point that is not an RTDSetPointDataFinalResult. Later points
            // are left out, even if they are of the right type.
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                RTDSetPointDataFinalResult setPointData = testData.TestItemOfIndicator.SetPointDatas[i] as RTDSetPointDataFinalResult;
                if (setPointData == null)
                {
                    break;//跳出循环
                }
                result.Add(new NPOIValue(InfoSheetName, row + i, column, setPointData.CalibrationPoint.BindingSetPoint));
                // Only the first round trip is used, and its AscSetPointData is read. Each
                // exported set point therefore needs at least one round trip whose ascending data
                // is an RTDSetPointData.
                TemperatureDUTRoundTripSetPointDataBase descResult = setPointData.RoundTripSetPointData.FirstOrDefault();
                RTDSetPointData descSPData = descResult.AscSetPointData as RTDSetPointData;
                // Rounds e to TestData.UUTDecimalDigits before writing it.
                result.Add(new NPOIValue(InfoSheetName, row + i, column + 1, DecimalDigitsRound.Round(descSPData.e, TestData.UUTDecimalDigits)));
            }
            return result;
        }
        #endregion
        #region Provate Override Methods
        /// <summary>
        /// After the base appearance-check cells, writes the error strings and tolerances in column
        /// 2 at rows 4, 5, 11, 12, 13 and 14. It then writes the four item settings in column 6 at
        /// rows 2 to 5. Nothing is added when the cast to JJG002_2015_TestData fails.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            //外观项
            List<NPOIValue> data = base.GetData_TestItemInfo(testDataBase, sheetName);
            JJG002_2015_TestData testData = testDataBase as JJG002_2015_TestData;
            if (testData != null)
            {
                int sheetRow = 2;
                int sheetColumn = 2;
                data.Add(new NPOIValue(sheetName, sheetRow + 2, sheetColumn, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                data.Add(new NPOIValue(sheetName, sheetRow + 3, sheetColumn, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                data.Add(new NPOIValue(sheetName, sheetRow + 9, sheetColumn, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                data.Add(new NPOIValue(sheetName, sheetRow + 10, sheetColumn, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                data.Add(new NPOIValue(sheetName, sheetRow + 11, sheetColumn, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                data.Add(new NPOIValue(sheetName, sheetRow + 12, sheetColumn, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));

                // Switching to column 6 lets the settings reuse rows 2 to 5 without overwriting
                // the column 2 cells on row 4 and row 5.
                sheetColumn = 6;//第六列
                data.Add(new NPOIValue(sheetName, sheetRow, sheetColumn, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));//外观项配置信息
                data.Add(new NPOIValue(sheetName, sheetRow + 1, sheetColumn, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));//读数误差
                data.Add(new NPOIValue(sheetName, sheetRow + 2, sheetColumn, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));//回程误差
                data.Add(new NPOIValue(sheetName, sheetRow + 3, sheetColumn, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));//最大允许示值差
            }
            return data;
        }

        /// <summary>
        /// Writes one column block per set point, in summary rows 28 to 41. Averages for the 0 °C,
        /// the 100 °C and the first other set point go to fixed rows 17 to 19. Each round trip gets
        /// a detail block, and the largest uncertainty goes to rows 15 and 16. The base cells come
        /// first.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> data = base.GetData_TestDataInfo(testDataBase, sheetName);
            JJG002_2015_TestData testData = testDataBase as JJG002_2015_TestData;
            if (testData == null) return data;
            // Index of the set point with the largest uncertainty so far. A value of -1 means no
            // set point has had an uncertainty yet, and then rows 15 and 16 are not written.
            int uncertaintyNumber = -1;//不确定度标注个数
            // Starts at -1 so that the pre-increment below yields 0 for the first set point that
            // is neither 0 °C nor 100 °C.
            int pointIndent = -1;
            // Like the result-data export, this loop ends at the first set point that is not an
            // RTDSetPointDataFinalResult.
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                RTDSetPointDataFinalResult pointData = testData.TestItemOfIndicator.SetPointDatas[i] as RTDSetPointDataFinalResult;
                if (pointData == null)
                {
                    break;//跳出循环
                }

                int row = 31;
                // Each set point owns eight columns: i = 0 starts at column 5 and i = 1 at column
                // 13. This leaves room for the four ascending and four descending columns of the
                // round-trip blocks.
                int column = 5 + 8 * i;
                //单位只需写一次
                if (i == 0) data.Add(new NPOIValue(sheetName, row - 5, 7, pointData.TemperatureSetPoint.Unit));
                // The else-if chain sends a 0 °C point to row 17 and a 100 °C point to row 18.
                // pointIndent is incremented only when both tests fail, so only the first other
                // point reaches row 19. For set points 0, 50, 100 and 150: 0 goes to row 17, 50 to
                // row 19, 100 to row 18, and 150 makes pointIndent 1 and gets no fixed-row cell.
                if (pointData.TemperatureSetPoint == new Temperature(0, TemperatureUnit.C))
                {
                    data.Add(new NPOIValue(sheetName, 17, 2, pointData.AverageString));//0度偏差数据,父类无对应属性
                    data.Add(new NPOIValue(sheetName, 17, 3, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
                }
                else if (pointData.TemperatureSetPoint == new Temperature(100, TemperatureUnit.C))
                {
                    data.Add(new NPOIValue(sheetName, 18, 2, pointData.AverageString));//100度偏差数据
                    data.Add(new NPOIValue(sheetName, 18, 3, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
                }
                else if (++pointIndent == 0)//最大允许示值差数据
                {
                    data.Add(new NPOIValue(sheetName, 19, 2, pointData.AverageString));
                    data.Add(new NPOIValue(sheetName, 19, 3, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
                }

                // Row 28 holds the set point. Rows 31 to 37 hold the average and, in pairs, each
                // tolerance followed by its computed value.
                data.Add(new NPOIValue(sheetName, row - 3, column, pointData.CalibrationPoint.BindingSetPoint));
                data.Add(new NPOIValue(sheetName, row, column, pointData.AverageString));
                data.Add(new NPOIValue(sheetName, row + 1, column, pointData.ToleranceOfDifference.BindingString));
                data.Add(new NPOIValue(sheetName, row + 2, column, pointData.DifferenceString));
                data.Add(new NPOIValue(sheetName, row + 3, column, pointData.ToleranceOfMaxReadingError.BindingString));
                data.Add(new NPOIValue(sheetName, row + 4, column, pointData.MaxReadingErrorStr));
                data.Add(new NPOIValue(sheetName, row + 5, column, pointData.ToleranceOfHysteresisError.BindingString));
                data.Add(new NPOIValue(sheetName, row + 6, column, pointData.HysteresisErrorStr));

                // A Passed value that is null counts as UnPass, so only an explicit true gives
                // Pass. The conclusion text goes to row 41.
                var resultStatus = (pointData.Passed.HasValue && pointData.Passed.Value) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                data.Add(new NPOIValue(sheetName, row + 10, column, GetCalItemSettingTxt(resultStatus, "Conclusion", true)));//符合技术要求/不符合技术要求
                //测量不确定度
                if (pointData.Uncertainty != null)
                {
                    // Rows 38 to 40 hold the uncertainty value with its unit in the next column,
                    // then the coverage factor k, then a combined text such as "U=0.05℃ , k=2".
                    data.Add(new NPOIValue(sheetName, row + 7, column, pointData.UncertaintyString));
                    data.Add(new NPOIValue(sheetName, row + 7, column + 1, pointData.Uncertainty.Uncertainty.Unit));
                    data.Add(new NPOIValue(sheetName, row + 8, column, pointData.Uncertainty.K));
                    data.Add(new NPOIValue(sheetName, row + 9, column, "U=" + pointData.UncertaintyString + pointData.Uncertainty.Uncertainty.Unit.ToString() + " , k=" + pointData.Uncertainty.K.ToString()));
                    // Keeps the index of the largest uncertainty value. A later point replaces it
                    // only when its value is strictly larger, so ties keep the earlier point.
                    // Uncertainties of 0.05, 0.08 and 0.08 leave index 1.
                    if (uncertaintyNumber == -1)
                    {
                        uncertaintyNumber = i;
                    }
                    else if (testData.TestItemOfIndicator.SetPointDatas[uncertaintyNumber].Uncertainty.Uncertainty.Value < pointData.Uncertainty.Uncertainty.Value)
                    {
                        uncertaintyNumber = i;
                    }
                }

                // Unit cells go one column to the right of each value written above, on the same
                // rows 31 to 37.
                column = column + 1;
                data.Add(new NPOIValue(sheetName, row, column, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
                data.Add(new NPOIValue(sheetName, row + 1, column, pointData.MaxDifferenceUnitStr));
                data.Add(new NPOIValue(sheetName, row + 2, column, pointData.MaxDifferenceUnitStr));
                data.Add(new NPOIValue(sheetName, row + 3, column, pointData.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, row + 4, column, pointData.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, row + 5, column, pointData.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, row + 6, column, pointData.TemperatureSetPoint.Unit));

                //正反程数据
                for (int roundIndex = 0; roundIndex < pointData.RoundTripSetPointData.Count; roundIndex++)
                {                    
                    // Round trips are exported until the first entry that is not an
                    // RTDRoundTripSetPointData.
                    RTDRoundTripSetPointData roundData = pointData.RoundTripSetPointData[roundIndex] as RTDRoundTripSetPointData;
                    if (roundData == null)
                    {
                        break;
                    }
                    // Must be set before the two single-point calls below, which read GroupBinding
                    // through this field rather than taking it as a parameter.
                    this.GroupBinding = roundData.GroupBindingString;
                    // Round trip r starts at row 62 + 110·r, so 62, 172 and so on. The
                    // single-point writer fills up to startRow + 94, so each block spans rows −8
                    // to +94, 103 rows, inside its 110-row slot.
                    int roundRow = 62 + roundIndex * 110;//行
                    int roundColumn = 5 + 8 * i;//列
                    // Only the first set point writes the shared unit cell in column 7 of each
                    // round-trip block.
                    if (i == 0) data.Add(new NPOIValue(sheetName, roundRow - 8, 7, roundData.TemperatureSetPoint.Unit));//单位                  
                    data.Add(new NPOIValue(sheetName, roundRow - 6, roundColumn, roundData.CalibrationPoint.BindingSetPoint));//向上第一个工作点                   
                    //升行下级送检仪表的数据、降行下级送检仪表的数据
                    GetData_TestDataSinglePointInfo(data, roundData.AscSetPointData, sheetName, roundRow, roundColumn);
                    // Descending data sits four columns right of the ascending data. For i = 0,
                    // ascending data fills columns 5 to 8 and descending data fills columns 9 to
                    // 12.
                    GetData_TestDataSinglePointInfo(data, roundData.DescSetPointData, sheetName, roundRow, roundColumn + 4);
                    // Moves to the single-point summary block at offset +47, for example row 109
                    // for the first round trip. The next cells fill offsets +16, +18 and +19,
                    // which the single-point writer leaves empty in these columns.
                    roundRow = roundRow + 47;
                    //正反程允许误差判定数据
                    data.Add(new NPOIValue(sheetName, 16 + roundRow, roundColumn, roundData.MaxReadingErrorStr));
                    data.Add(new NPOIValue(sheetName, 16 + roundRow, roundColumn + 2, roundData.TemperatureSetPoint.Unit));

                    data.Add(new NPOIValue(sheetName, 18 + roundRow, roundColumn, roundData.ToleranceOfHysteresisError.BindingString));
                    data.Add(new NPOIValue(sheetName, 18 + roundRow, roundColumn + 2, roundData.TemperatureSetPoint.Unit));

                    data.Add(new NPOIValue(sheetName, 19 + roundRow, roundColumn, roundData.HysteresisErrorStr));
                    data.Add(new NPOIValue(sheetName, 19 + roundRow, roundColumn + 2, roundData.TemperatureSetPoint.Unit));
                }
            }
            //添加不确定度标注数据
            if (uncertaintyNumber != -1)
            {
                // Copies the largest uncertainty found in the loop, with its unit and k, into rows
                // 15 and 16, columns 2 and 3.
                data.Add(new NPOIValue(sheetName, 15, 2, testData.TestItemOfIndicator.SetPointDatas[uncertaintyNumber].UncertaintyString));
                data.Add(new NPOIValue(sheetName, 15, 3, testData.TestItemOfIndicator.SetPointDatas[uncertaintyNumber].Uncertainty.Uncertainty.Unit));
                data.Add(new NPOIValue(sheetName, 16, 2, testData.TestItemOfIndicator.SetPointDatas[uncertaintyNumber].Uncertainty.K));
            }
            return data;
        }

        #region Private Function
        /// <summary>
        /// 获取温度校准数据实体(表单的【配置信息】页面的从左到右第一个温度传感器和第二个温度传感器数据信息)
        /// </summary>
        /// <param name="data"></param>
        /// <param name="sPBase">仪表一个工作点及正/反行程的基类数据</param>
        /// <param name="sheetName"></param>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            // Appends one reading block to the given list and returns that same list. It writes
            // the UUT readings from startRow + 1 with averages at +21, and the reference readings
            // from +25 with averages at +45. A summary block follows, starting at +47. Non-RTD
            // data leaves the list unchanged.
            RTDSetPointData spData = sPBase as RTDSetPointData;
            if (spData == null)return data;
            // The header row holds the output-signal unit and the set point unit above the UUT
            // reading columns.
            data.Add(new NPOIValue(sheetName, startRow, startColumn,(TestData as TemperatureTestData).DUTOutputSingalUnitString)); 
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 1, spData.TemperatureSetPoint.Unit));//工作点                      
            //读取RTD被检表的相关数据
            for (int i = 0; i < spData.UUTData.Count; i++)
            {
                // UUTData, UUTTemperatureData, Ra and Rb are read by the same index, so each needs
                // at least UUTData.Count entries. Rows +1 to +20 lie before the average row, which
                // leaves room for 20 readings.
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, spData.UUTData[i].BindingString));//读数
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 1, spData.UUTTemperatureData[i].BindingString));//相对应换算温度
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 2, spData.Ra[i].BindingString));//Ra
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 3, spData.Rb[i].BindingString));//Rb
            }
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, spData.UUTAverageString));//平均值
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 1, spData.UUTTemperatureAverageString));//平均值
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, spData.RaAverageString));//平均值
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 3, spData.RbAverageString));//平均值

            //读数起始行进行加2行
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, spData.RefDataUnitString));//读数
            // The reference header sits at +24, two rows below the UUT average row, so the
            // reference readings start at +25.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 1, spData.TemperatureSetPoint.Unit));//相对应换算温度
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 2, spData.Reference?.ElectricUnitString));//Ra
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 3, spData.TemperatureSetPoint.Unit));//Rb

            for (int i = 0; i < spData.RefData.Count; i++)
            {
                // RefData, RefTemperatureData, RefElectricityData and CoolEndRefTemperatureData
                // share the index i. Rows +25 to +44 leave room for 20 readings before the average
                // row at +45.
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn, spData.RefData[i].BindingString));//读数
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 1, spData.RefTemperatureData[i].BindingString));//相对应换算温度
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 2, spData.RefElectricityData[i].BindingString));//Ra
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 3, spData.CoolEndRefTemperatureData[i].BindingString));//Rb
            }
            //由于起始行加2，所以平均值的行也要加2
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, spData.RefAverageString));//平均值
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 1, spData.RefTemperatureAverageString));//平均值
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2, spData.RefElectricityAverageString));//平均值
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 3, spData.CoolEndRefTemperatureString));//平均值
            //平均值的行数进行加2列后数据起始行
            startRow = startRow + 47;
            //被检表平均电阻值
            data.Add(new NPOIValue(sheetName, startRow, startColumn, spData.NominalUUTEValueString));//EUUT
            // From here rows are relative to the shifted startRow, 47 rows below the header. For
            // example, a header at row 62 puts this block at row 109.
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, (spData.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, spData.NominalUUTDCString));//DCUUT

            // The unit is built as the output-signal unit, a slash and the set point unit, to
            // express a sensitivity.
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, (spData.TestData as TemperatureTestData).DUTOutputSingalUnitString + "/" + spData.TemperatureSetPoint.Unit.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, spData.Reference?.DeviceName));//仪表名称
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, spData.NominalRefEValueString));//NominalRefEValue额定参考电阻值
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn + 2, spData.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, spData.RefDCValueString));//RefDCValue参考电阻修正前标称电阻值
            // The combined unit is left empty whenever the nominal reference value string is null
            // or empty.
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn + 2, string.IsNullOrEmpty(spData.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", spData.NominalRefEValueUnitString, spData.TemperatureSetPoint.Unit)));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, spData.Reference?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, spData.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, spData.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, spData.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, spData.Reference?.DueDate));//下周检日期
            // The device number and name of EReference are written only when it exists. Later
            // EReference rows use ?. and become null cells instead.
            if (spData.EReference != null)
            {
                data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, spData.EReference.DeviceNo));
                data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, spData.EReference.DeviceName));
            }
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, spData.RealTemperatureString));//被检表工作点
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, spData.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn, spData.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 1, spData.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 2, spData.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, spData.eString));//仪表示值
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 1, spData.tString));//示值对应温度
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, (TestData as TemperatureTestData).DUTOutputSingalUnitString));

            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn, spData.ToleranceValue.BindingString));//t_t_ALLOW
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn + 2, spData.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn, spData.DeltaString_t));
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn + 1, spData.CorrectedString_t));
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn + 2, spData.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, spData.eTDeviationString));//电偏差
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
            //参考修正值
            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn, spData.ReferenceType == TSetPointReferenceType.TC ? spData.RefCorrectionValue.ToString() : spData.ERefCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn + 2, spData.RefDataUnitString));
            //被检表
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, spData.EUUTCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, (spData.TestData as TemperatureTestData).DUTOutputSingalUnitString));

            //RTD被检表的特殊部分
            var uutInfo = CalRecord.UUTInfo as RTDInfo;
            // uutInfo is null when the device is not an RTDInfo. GroupBinding here is the value
            // the caller set for the current round trip.
            string str_WireType_Type = GetRTDTypeExtendedInformation(spData, this.GroupBinding, uutInfo);
            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn, str_WireType_Type));
            // Rtp rows are written only when the reference's temperature-sensor indicator is an
            // SPRTTechnicalIndicator. A null Reference skips them through ?..
            var refTempSensor = spData.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as SPRTTechnicalIndicator;
            if (refTempSensor != null)
            {
                data.Add(new NPOIValue(sheetName, startRow + 23, startColumn, refTempSensor.Rtp));
                data.Add(new NPOIValue(sheetName, startRow + 23, startColumn + 2, spData.Reference.ElectricUnitString));

                // The measured Rtp at +24 is added only when ActualRtp is present and not empty.
                if (spData.ActualRtp != null && !spData.ActualRtp.IsEmpty())
                {
                    data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, spData.ActualRtp.Value.ToString()));
                    data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 2, spData.Reference.ElectricUnitString));
                }
            }
            // The split Ra and Rb e strings appear only for a three-wire device.
            if (uutInfo?.WireType == RTDWireType.Wire3)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25, startColumn, spData.eString_Ra));
                data.Add(new NPOIValue(sheetName, startRow + 25, startColumn + 1, spData.eString_Rb));
                data.Add(new NPOIValue(sheetName, startRow + 25, startColumn + 2, (TestData as TemperatureTestData).DUTOutputSingalUnitString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 26, startColumn, spData.eTDeviationString_REF));
            data.Add(new NPOIValue(sheetName, startRow + 26, startColumn + 2, spData.Reference?.ElectricUnitString));

            data.Add(new NPOIValue(sheetName, startRow + 27, startColumn, spData.ToleranceEValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 27, startColumn + 2, (TestData as TemperatureTestData).DUTOutputSingalUnitString));

            data.Add(new NPOIValue(sheetName, startRow + 28, startColumn, spData.DeltaString_e));
            data.Add(new NPOIValue(sheetName, startRow + 28, startColumn + 2, (TestData as TemperatureTestData).DUTOutputSingalUnitString));

            data.Add(new NPOIValue(sheetName, startRow + 29, startColumn, spData.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 30, startColumn, spData.Reference?.Model));
            data.Add(new NPOIValue(sheetName, startRow + 31, startColumn, spData.Reference?.CalDate));
            data.Add(new NPOIValue(sheetName, startRow + 32, startColumn, spData.Reference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 33, startColumn, spData.Reference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, startRow + 34, startColumn, spData.Reference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName, startRow + 35, startColumn, spData.Reference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName, startRow + 36, startColumn, spData.Reference?.Multimeter_Range));

            data.Add(new NPOIValue(sheetName, startRow + 37, startColumn, spData.EReference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 38, startColumn, spData.EReference?.Model));
            data.Add(new NPOIValue(sheetName, startRow + 39, startColumn, spData.EReference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 40, startColumn, spData.EReference?.CalDate));
            data.Add(new NPOIValue(sheetName, startRow + 41, startColumn, spData.EReference?.DueDate));//下周检日期
            data.Add(new NPOIValue(sheetName, startRow + 42, startColumn, spData.EReference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 43, startColumn, spData.EReference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, startRow + 44, startColumn, spData.EReference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, spData.EReference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName, startRow + 46, startColumn, spData.EReference?.Multimeter_Range));

            // The start time, finish time and elapsed time share one row. Null values become null
            // cells through ?..
            data.Add(new NPOIValue(sheetName, startRow + 47, startColumn, spData.StartTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 47, startColumn + 1, spData.FinishTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 47, startColumn + 2, spData.TestElapsedTime?.ToString()));
            return data;
        }

        /// <summary>
        /// 如果value为null或空字符串 则返回"0.000" 否则返回value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ReturnZero(string value)
        {
            // A null or empty value returns "0.000". Any other string, including whitespace, is
            // returned unchanged.
            if (value == null || value == "")
            {
                return "0.000";
            }
            else
            {
                return value;
            }
        }
        #endregion
        #endregion
    }

 }
