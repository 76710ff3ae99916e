/*
 * Turns a thermocouple calibration record of the JJG141_2013 test-data type into lists of
 * NPOIValue cell entries, each naming a sheet, a row, a zero-based column (39 is marked AN) and a
 * value, for the base exporter to write into the template. Most overrides start from the base
 * class's list and add this procedure's cells only when the data casts to JJG141_2013_TestData;
 * the configuration override starts from an empty list. GetData_TestDataInfo walks each set point
 * and its round trips. For each round trip it stores the group binding string in GroupBinding
 * before calling GetData_TestDataSinglePointInfo twice, once for the ascending block and once for
 * the descending block. That helper reads GroupBinding when it builds the extended thermocouple
 * text, so the assignment must come first. The cover-page override appends the first set point's
 * unit to its error strings through GetStrValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.CommonResx;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;

using ErrorInfo = Cal2.DomainModel.Calibration.SetPointData.Temperatures.NobleMetalTCSetPointDataFinalResult;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// JJG141_2013规程数据导出
    /// </summary>
    public class JJG141_2013_ExportData : TemperatureExportDataBase, Cal2.Wpf.ModuleBase.ITelveria
    {
        #region 特有属性
        /// <summary>
        /// Backing field for SequenceNumber. GetInfo_UUTInfo_UUTIndexInfo fills it from
        /// BindingSequenceNumber when the UUT info is a NobleMetalTCInfo; otherwise it keeps its
        /// earlier value, which is null at first.
        /// </summary>
        private String _SequenceNumber;
        /// <summary>
        /// 绑定序号
        /// </summary>
        public String SequenceNumber
        {
            get { return _SequenceNumber; }
            set { _SequenceNumber = value; }
        }

        /// <summary>
        /// Group binding string of the round trip being exported. GetData_TestDataInfo sets it just
        /// before each pair of GetData_TestDataSinglePointInfo calls, and those calls pass it to
        /// GetTCExtendedInformation. After an export it still holds the value from the last round
        /// trip processed.
        /// </summary>
        public String GroupBinding
        {
            get { return _GroupBinding; }
            set { _GroupBinding = value; }
        }
        #endregion

        #region 重载
        /// <summary>
        /// Adds accuracy, sub-type and thermocouple diameter in column 3 of the info sheet on rows
        /// 13, 15 and 17. It then appends an electrode-diameter entry addressed to the same row 17,
        /// column 3 cell, after the diameter entry.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> nvs = base.GetInfo_UUTInfo_UUTIndexInfo();
            // Both casts use as, so a record of another type skips the matching block instead of
            // throwing.
            NobleMetalTCInfo uutInfo = CalRecord.UUTInfo as NobleMetalTCInfo;
            JJG141_2013_TestData testData = TestData as JJG141_2013_TestData;

            if (uutInfo != null)
            {
                nvs.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.Accuracy));
                nvs.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfo.SubUUTType));
                nvs.Add(new NPOIValue(InfoSheetName, 17, 3, uutInfo.TCDiameter));
                // Kept as state on the exporter, not written as a cell.
                SequenceNumber = uutInfo.BindingSequenceNumber;
            }
            if (testData != null)
            {
                string value;
                // The text is chosen in three cases: an item marked NotCalibration gives an empty
                // string, an item whose IsCheck is false gives its setting text from
                // GetCalItemSettingTxt, and only a checked item prints its measured Value.
                if (testData.TestItemOfElectrodeDiameter.TestItemStatus ==
                    CalibrationRecordTestItemStatus.NotCalibration)
                    value = "";
                else if (!testData.TestItemOfElectrodeDiameter.IsCheck)
                    value = GetCalItemSettingTxt(testData.TestItemOfElectrodeDiameter);
                else
                    value = testData.TestItemOfElectrodeDiameter.Value.ToString();
                nvs.Add(new NPOIValue(InfoSheetName, 17, 3,
                    value));

            }
            return nvs;
        }

        /// <summary>
        /// Starts from an empty list instead of the base result, so no base cells are exported for
        /// this section. TestData is cast and used without a null test, so this override expects a
        /// JJG141_2013_TestData record.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> nvs = new List<NPOIValue>();
            JJG141_2013_TestData testData = TestData as JJG141_2013_TestData;

            // The six settings go to column 15 on row 3 and on rows 7 to 15 in steps of two.
            nvs.Add(new NPOIValue(InfoSheetName, 3, 15, testData.SetPointUnitString));//温度单位
            nvs.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));//工作循环
            // The profile is cast to TemperatureCalibrationProfile, and its PointDivisionMethod is
            // written through ToString.
            nvs.Add(new NPOIValue(InfoSheetName, 9, 15, (testData.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));//安排校准点分布 
            nvs.Add(new NPOIValue(InfoSheetName, 11, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Groups));//上升组数
            nvs.Add(new NPOIValue(InfoSheetName, 13, 15, testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));//下降组数 
            // Counts every entry in SetPointDatas, including entries after the point where the
            // per-point loops below stop.
            nvs.Add(new NPOIValue(InfoSheetName, 15, 15, testData.TestItemOfIndicator.SetPointDatas.Count));//校准点数

            return nvs;
        }

        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> nvs = base.GetInfo_CalibrationResultInfo();
            JJG141_2013_TestData testData = TestData as JJG141_2013_TestData;

            if (testData != null)
            {
                // Column 39 is the zero-based index of AN (26 for AA plus 13). Setting texts go in
                // AN and their notes in the next column, AO.
                int startRow = 3;
                int startCloumn = 39; //AN
                // Setting texts sit at rows 7 (appearance), 9 (reading error), 11 (hysteresis), 13
                // (data difference) and 27 (electrode diameter).
                nvs.Add(new NPOIValue(InfoSheetName, startRow + 4, startCloumn,
                    GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                nvs.Add(new NPOIValue(InfoSheetName, startRow + 6, startCloumn,
                      GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                nvs.Add(new NPOIValue(InfoSheetName, startRow + 8, startCloumn,
                      GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                nvs.Add(new NPOIValue(InfoSheetName, startRow + 10, startCloumn,
                      GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));
                nvs.Add(new NPOIValue(InfoSheetName, startRow + 24, startCloumn,
                    GetCalItemSettingTxt(testData.TestItemOfElectrodeDiameter)));
                // Notes repeat the same five rows one column to the right.
                nvs.Add(new NPOIValue(InfoSheetName, startRow + 4, startCloumn + 1,
                    testData.TestItemOfAppearanceCheck.Note));
                nvs.Add(new NPOIValue(InfoSheetName, startRow + 6, startCloumn + 1,
                      testData.TestItemOfIndicator.TestItemOfReadingError.Note));
                nvs.Add(new NPOIValue(InfoSheetName, startRow + 8, startCloumn + 1,
                      testData.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                nvs.Add(new NPOIValue(InfoSheetName, startRow + 10, startCloumn + 1,
                      testData.TestItemOfIndicator.TestItemOfDataDifference.Note));
                nvs.Add(new NPOIValue(InfoSheetName, startRow + 24, startCloumn + 1,
                    testData.TestItemOfElectrodeDiameter.Note));
                // Each error string is followed two rows lower by its tolerance's BindingString:
                // reading error at rows 15 and 17, hysteresis at 19 and 21, data difference at 23
                // and 25. This fills the rows between 13 and the electrode-diameter row 27.
                nvs.Add(new NPOIValue(InfoSheetName, startRow + 12, startCloumn,
                    testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                nvs.Add(new NPOIValue(InfoSheetName, startRow + 14, startCloumn,
                    testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                nvs.Add(new NPOIValue(InfoSheetName, startRow + 16, startCloumn,
                    testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                nvs.Add(new NPOIValue(InfoSheetName, startRow + 18, startCloumn,
                    testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                nvs.Add(new NPOIValue(InfoSheetName, startRow + 20, startCloumn,
                    testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                nvs.Add(new NPOIValue(InfoSheetName, startRow + 22, startCloumn,
                    testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
            }

            return nvs;
        }

        /// <summary>
        /// Writes one summary row per set point on the info sheet, starting at row 3: set point,
        /// average, maximum reading error and its tolerance. For example, the third set point (i =
        /// 2) lands on row 5.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            List<NPOIValue> nvs = base.GetInfo_CalibrationResultData();
            JJG141_2013_TestData testData = TestData as JJG141_2013_TestData;
            if (testData == null)
                return nvs;
            int startRow = 3;
            // Column 43 is zero-based AR (26 + 17), so the four values fill AR, AS, AT and AU.
            int startCloumn = 43; //AR
            
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                // The loop stops at the first entry that is not a
                // NobleMetalTCSetPointDataFinalResult (aliased ErrorInfo), so points after it are
                // left out even if they would cast.
                ErrorInfo data = testData.TestItemOfIndicator.SetPointDatas[i] as ErrorInfo;
                if (data == null)
                {
                    break;
                }
                nvs.Add(new NPOIValue(InfoSheetName, startRow + i, startCloumn,
                    data.CalibrationPoint.BindingSetPoint));
                nvs.Add(new NPOIValue(InfoSheetName, startRow + i, startCloumn + 1,
                    data.AverageString));
                nvs.Add(new NPOIValue(InfoSheetName, startRow + i, startCloumn + 2,
                  data.MaxReadingErrorStr));
                nvs.Add(new NPOIValue(InfoSheetName, startRow + i, startCloumn + 3,
                  data.ToleranceOfMaxReadingError.BindingString));
            }
            return nvs;
        }

        /// <summary>
        /// Fills the test-item summary on the given data sheet. Column 2 holds error and tolerance
        /// strings on rows 2 to 7, paired as reading error, hysteresis and data difference. Column
        /// 6 holds setting texts on rows 2 to 5, starting with the appearance check.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, String sheetName)
        {
            List<NPOIValue> nvs = base.GetData_TestItemInfo(testDataBase, sheetName);
            JJG141_2013_TestData testData = testDataBase as JJG141_2013_TestData;
            if (testData != null)
            {
                nvs.Add(new NPOIValue(sheetName, 2, 2, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                nvs.Add(new NPOIValue(sheetName, 3, 2, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                nvs.Add(new NPOIValue(sheetName, 4, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                nvs.Add(new NPOIValue(sheetName, 5, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                nvs.Add(new NPOIValue(sheetName, 6, 2, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                nvs.Add(new NPOIValue(sheetName, 7, 2, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));

                nvs.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                nvs.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                nvs.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                nvs.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));

            }

            return nvs;
        }

        /// <summary>
        /// 得到单个点的数据信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="sPBase"></param>
        /// <param name="startRow"></param>
        /// <param name="startColumn"></param>
        /// <returns></returns>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data,
            TemperatureIndicatorSetPointDataBase sPBase, String sheetName,
            int startRow, int startColumn)
        {
            // Writes one ascending or descending reading block into the caller's list and returns
            // that same list, so GetData_TestDataInfo can ignore the return value. An entry that
            // is not a NobleMetalTCSetPointData adds nothing. A block spans four columns from
            // startColumn and 92 rows: UUT readings first, reference readings from row 24, and
            // derived values from row 47 to row 91.
            NobleMetalTCSetPointData tCSetPointData = sPBase as NobleMetalTCSetPointData;
            if (tCSetPointData == null)
                return data;
            // Row 0 is the unit header for the four UUT columns: output signal unit, temperature
            // unit, signal unit again, temperature unit. TestData must be a TemperatureTestData
            // here, because the cast result is dereferenced.
            data.Add(new NPOIValue(sheetName, startRow, startColumn, (tCSetPointData.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 1,
                tCSetPointData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, (tCSetPointData.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 3,
                tCSetPointData.TemperatureSetPoint.Unit));

            // Writes one row per UUT reading from startRow + 1. The three parallel lists are
            // indexed by the same i, so each must hold at least UUTData.Count entries. Averages
            // sit at the fixed row 21, leaving rows 1 to 20 for readings.
            for (int i = 0; i < tCSetPointData.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn,
                    tCSetPointData.UUTData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 1,
                    tCSetPointData.UUTTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 2,
                    tCSetPointData.UUTElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 3,
                    tCSetPointData.CoolEndUUTTemperatureData[i].BindingString));

            }
            // The averages row stays at the same offset however many readings were written above
            // it.
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn,
               tCSetPointData.UUTAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 1,
                tCSetPointData.UUTTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2,
                tCSetPointData.UUTElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 3,
                tCSetPointData.CoolEndUUTTemperatureString));

            // The reference section mirrors the UUT layout: unit header at row 24, readings from
            // row 25, averages at row 45, the same 20-row space.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn,
         tCSetPointData.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 1,
                tCSetPointData.TemperatureSetPoint.Unit));
            // Reference is read through ?. here and below, so a missing reference gives null
            // cells. TemperatureSetPoint is dereferenced directly.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 2,
                tCSetPointData.Reference?.ElectricUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 3,
                tCSetPointData.TemperatureSetPoint.Unit));

            for (int i = 0; i < tCSetPointData.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn,
                    tCSetPointData.RefData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 1,
                    tCSetPointData.RefTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 2,
                    tCSetPointData.RefElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 3,
                    tCSetPointData.CoolEndRefTemperatureData[i].BindingString));

            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn,
               tCSetPointData.RefAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 1,
                tCSetPointData.RefTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2,
                tCSetPointData.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 3,
                tCSetPointData.CoolEndRefTemperatureString));

            // From here rows count from the derived-values section. startRow moves 47 rows down,
            // so a block starting at row 62 writes the values below from row 109.
            startRow += 47;
            data.Add(new NPOIValue(sheetName, startRow, startColumn, tCSetPointData.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, (tCSetPointData.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, tCSetPointData.NominalUUTDCString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2,
                (tCSetPointData.TestData as TemperatureTestData).DUTOutputSingalUnitString + "/" + tCSetPointData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn,
                tCSetPointData.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn,
                tCSetPointData.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn + 2,
                tCSetPointData.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn,
                tCSetPointData.RefDCValueString));
            // The unit ratio (reference unit over temperature unit) is written only when
            // NominalRefEValueString is non-empty; otherwise the cell gets an empty string.
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn + 2,
                string.IsNullOrEmpty(tCSetPointData.NominalRefEValueString)
                    ? string.Empty
                    : $"{tCSetPointData.NominalRefEValueUnitString}/{tCSetPointData.TemperatureSetPoint.Unit}"));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn,
                 tCSetPointData.Reference?.TempSensorGraduation));
            var str = string.Empty;
            // Maps the graduation to a code: "S" gives "0", "B" gives "1", and anything else,
            // including a null Reference, gives "2".
            if (tCSetPointData.Reference?.TempSensorGraduation == "S")
                str = "0";
            else if (tCSetPointData.Reference?.TempSensorGraduation == "B")
                str = "1";
            else
                str = "2";
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn + 2, str));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, tCSetPointData.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn,
                tCSetPointData.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn,
                tCSetPointData.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn,
                tCSetPointData.Reference?.DueDate));
            // Written as an explicit null test, so a missing electrical reference gives "" rather
            // than null.
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn,
                tCSetPointData.EReference == null ? "" : tCSetPointData.EReference.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn,
                tCSetPointData.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2,
                tCSetPointData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn,
                tCSetPointData.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 1,
                tCSetPointData.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 2,
                tCSetPointData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn,
                tCSetPointData.eString));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2,
                (tCSetPointData.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn,
                tCSetPointData.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn + 2,
                tCSetPointData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn,
                tCSetPointData.DeltaString_t));
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn + 2,
                tCSetPointData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn,
                tCSetPointData.CorrectedString_t));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2,
                tCSetPointData.TemperatureSetPoint.Unit));
            // Takes RefCorrectionValue.ToString() when ReferenceType is TemperatureGauge, and
            // ERefCorrectionValueString for any other reference type.
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn,
                (tCSetPointData.ReferenceType == TSetPointReferenceType.TemperatureGauge ? tCSetPointData.RefCorrectionValue.ToString() : tCSetPointData.ERefCorrectionValueString)));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2,
                 tCSetPointData.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn,
                 tCSetPointData.EUUTCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn + 2,
                (tCSetPointData.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            // Writes the nominal reference value minus the reference average, passed to
            // DecimalDigitsRound.Round with ReferenceDecimalDigits. For example, 10.200 and
            // 10.1834 give 0.0166 before rounding.
            data.Add(new NPOIValue(sheetName, startRow + 23, startColumn,
                DecimalDigitsRound.Round(tCSetPointData.NominalRefEValue - tCSetPointData.RefAverage,
                        tCSetPointData.ReferenceDecimalDigits)));
            data.Add(new NPOIValue(sheetName, startRow + 23, startColumn + 2,
                 tCSetPointData.RefDataUnitString));

            // GetTCExtendedInformation receives the current GroupBinding, which
            // GetData_TestDataInfo set for this round trip before the call. A direct call uses
            // whatever value was stored last.
            NobleMetalTCInfo uutInfo = CalRecord.UUTInfo as NobleMetalTCInfo;
            var tcStr = GetTCExtendedInformation(tCSetPointData, GroupBinding, uutInfo);
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn,
               tcStr));

            // Rows 25 to 32 list the temperature reference's device details and rows 33 to 43 the
            // electrical reference's. A null reference gives null cells.
            data.Add(new NPOIValue(sheetName, startRow + 25, startColumn,
               tCSetPointData.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 26, startColumn,
              tCSetPointData.Reference?.Model));
            data.Add(new NPOIValue(sheetName, startRow + 27, startColumn,
              tCSetPointData.Reference?.CalDate));
            data.Add(new NPOIValue(sheetName, startRow + 28, startColumn,
              tCSetPointData.Reference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 29, startColumn,
              tCSetPointData.Reference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, startRow + 30, startColumn,
              tCSetPointData.Reference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName, startRow + 31, startColumn,
             tCSetPointData.Reference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName, startRow + 32, startColumn,
             tCSetPointData.Reference?.Multimeter_Range));
            data.Add(new NPOIValue(sheetName, startRow + 33, startColumn,
             tCSetPointData.EReference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 34, startColumn,
             tCSetPointData.EReference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 35, startColumn,
             tCSetPointData.EReference?.Model));
            data.Add(new NPOIValue(sheetName, startRow + 36, startColumn,
             tCSetPointData.EReference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 37, startColumn,
             tCSetPointData.EReference?.CalDate));
            data.Add(new NPOIValue(sheetName, startRow + 38, startColumn,
             tCSetPointData.EReference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 39, startColumn,
             tCSetPointData.EReference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 40, startColumn,
             tCSetPointData.EReference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, startRow + 41, startColumn,
             tCSetPointData.EReference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName, startRow + 42, startColumn,
             tCSetPointData.EReference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName, startRow + 43, startColumn,
             tCSetPointData.EReference?.Multimeter_Range));
            // Row 44 holds start time, finish time and elapsed time in three adjacent columns.
            // With ?. a missing value becomes a null cell.
            data.Add(new NPOIValue(sheetName, startRow + 44, startColumn,
             tCSetPointData.StartTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 44, startColumn + 1,
            tCSetPointData.FinishTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 44, startColumn + 2,
            tCSetPointData.TestElapsedTime?.ToString()));
            return data;
        }

        /// <summary>
        /// Lays out the set points side by side in eight-column bands starting at column 5: i = 0
        /// uses 5, i = 1 uses 13, i = 2 uses 21. Each point's summary sits on rows 26 to 41. Each
        /// round trip's reading blocks are stacked 110 rows apart from row 62. The method also
        /// tracks the point with the largest uncertainty for the header cells and appends the
        /// indexing-point table.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, String sheetName)
        {
            List<NPOIValue> nvs = base.GetData_TestDataInfo(testDataBase, sheetName);
            JJG141_2013_TestData testData = testDataBase as JJG141_2013_TestData;
            if (testData == null)
                return nvs;

            // -1 means no point with an uncertainty has been seen. If none has one, it stays -1
            // and the header cells below are skipped.
            int maxUncertaintyIndex = -1;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                var data = testData.TestItemOfIndicator.SetPointDatas[i] as ErrorInfo;
                if (data == null)
                {
                    // Stops at the first entry that is not an ErrorInfo, so later set points and
                    // all their round trips are not written.
                    break;
                }
                // Row 31 anchors the value rows. The set point goes three rows above (28),
                // uncertainty on rows 38 to 40, and the conclusion ten rows below (41).
                int startRow = 31;
                int startColumn = 5 + 8 * i;
                // Every point shares the unit header at row 26, column 7, so only the first point
                // writes it.
                if (i == 0)
                    nvs.Add(new NPOIValue(sheetName, startRow - 5, 7, data.TemperatureSetPoint.Unit));
                nvs.Add(new NPOIValue(sheetName, startRow - 3, startColumn,
                    data.CalibrationPoint.BindingSetPoint));
                nvs.Add(new NPOIValue(sheetName, startRow, startColumn,
                    data.AverageString));
                nvs.Add(new NPOIValue(sheetName, startRow + 1, startColumn,
                    data.ToleranceOfDifference.BindingString));
                nvs.Add(new NPOIValue(sheetName, startRow + 2, startColumn,
                    data.DifferenceString));
                nvs.Add(new NPOIValue(sheetName, startRow + 3, startColumn,
                    data.ToleranceOfMaxReadingError.BindingString));
                nvs.Add(new NPOIValue(sheetName, startRow + 4, startColumn,
                    data.MaxReadingErrorStr));
                nvs.Add(new NPOIValue(sheetName, startRow + 5, startColumn,
                    data.ToleranceOfHysteresisError.BindingString));
                nvs.Add(new NPOIValue(sheetName, startRow + 6, startColumn,
                    data.HysteresisErrorStr));

                // A missing Passed value counts as a failure: only Passed == true gives Pass.
                CalibrationRecordTestItemStatus status =
                     (!data.Passed.HasValue || !data.Passed.Value) ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                nvs.Add(new NPOIValue(sheetName, startRow + 10, startColumn,
                    GetCalItemSettingTxt(status, "Conclusion",true)));

                if (data.Uncertainty != null)
                {
                    nvs.Add(new NPOIValue(sheetName, startRow + 7, startColumn,
                         data.UncertaintyString));
                    nvs.Add(new NPOIValue(sheetName, startRow + 7, startColumn + 1,
                         data.Uncertainty.Uncertainty.Unit));
                    nvs.Add(new NPOIValue(sheetName, startRow + 8, startColumn,
                         data.Uncertainty.K));
                    // Row 40 combines value, unit and coverage factor into one text, such as "U="
                    // + "0.5" + unit + " , k=" + "2".
                    nvs.Add(new NPOIValue(sheetName, startRow + 9, startColumn,
                         "U=" + data.UncertaintyString + data.Uncertainty.Uncertainty.Unit.ToString() + " , k=" +
                         data.Uncertainty.K.ToString()));
                    // Keeps the index of the largest uncertainty value. The strict less-than keeps
                    // the earlier point on ties, so values 0.3, 0.5, 0.5 leave index 1. The stored
                    // index only ever points at entries whose Uncertainty is non-null.
                    if (maxUncertaintyIndex == -1)
                    {
                        maxUncertaintyIndex = i;
                    }
                    else if (testData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.Uncertainty.Value < data.Uncertainty.Uncertainty.Value)
                    {
                        maxUncertaintyIndex = i;
                    }
                }
                // Moves one column right so each value on rows 31 to 37 gets its unit beside it.
                // The uncertainty unit above already used startColumn + 1, the same column.
                startColumn++;
                nvs.Add(new NPOIValue(sheetName, startRow, startColumn,
                            (data.TestData as TemperatureTestData).DUTOutputSingalUnitString));
                nvs.Add(new NPOIValue(sheetName, startRow + 1, startColumn,
                    data.MaxDifferenceUnitStr));
                nvs.Add(new NPOIValue(sheetName, startRow + 2, startColumn,
                    data.MaxDifferenceUnitStr));
                nvs.Add(new NPOIValue(sheetName, startRow + 3, startColumn,
                    data.TemperatureSetPoint.Unit));
                nvs.Add(new NPOIValue(sheetName, startRow + 4, startColumn,
                     data.TemperatureSetPoint.Unit));
                nvs.Add(new NPOIValue(sheetName, startRow + 5, startColumn,
                    data.TemperatureSetPoint.Unit));
                nvs.Add(new NPOIValue(sheetName, startRow + 6, startColumn,
                    data.TemperatureSetPoint.Unit));
                // Gives each round trip j its own band starting at sRow = 62 + 110 * j, so j = 0
                // starts at row 62 and j = 1 at row 172. Each band holds a 92-row block. The
                // ascending block uses four columns from sCloumn and the descending block the next
                // four, filling the point's eight-column band. The loop stops at the first entry
                // that is not a NobleMetalTCRoundTripSetPointData.
                for (int j = 0; j < data.RoundTripSetPointData.Count; j++)
                {
                    NobleMetalTCRoundTripSetPointData rT =
                        data.RoundTripSetPointData[j] as NobleMetalTCRoundTripSetPointData;
                    if (rT == null)
                    {
                        break;
                    }
                    // Must be set before the two single-point calls below, since they read
                    // GroupBinding when building the thermocouple text.
                    GroupBinding = rT.GroupBindingString;

                    int sRow = 62 + 110 * j;
                    int sCloumn = 5 + 8 * i;
                    // The round-trip unit header at sRow - 8, column 7 is shared across points, so
                    // only the first point writes it.
                    if (i == 0)
                        nvs.Add(new NPOIValue(sheetName, sRow - 8, 7, rT.TemperatureSetPoint.Unit));
                    nvs.Add(new NPOIValue(sheetName, sRow - 6, sCloumn,
                          rT.CalibrationPoint.BindingSetPoint));
                    GetData_TestDataSinglePointInfo(nvs, rT.AscSetPointData, sheetName, sRow, sCloumn);
                    GetData_TestDataSinglePointInfo(nvs, rT.DescSetPointData, sheetName, sRow, sCloumn + 4);
                    // Shifts to the derived-values section of the blocks just written. The rows
                    // 16, 18 and 19 beyond it (125, 127 and 128 for j = 0) are rows the ascending
                    // block leaves empty in these columns.
                    sRow += 47;
                    nvs.Add(new NPOIValue(sheetName, 16 + sRow, sCloumn,
                          rT.MaxReadingErrorStr));
                    nvs.Add(new NPOIValue(sheetName, 16 + sRow, sCloumn + 2,
                          rT.TemperatureSetPoint.Unit));
                    nvs.Add(new NPOIValue(sheetName, 18 + sRow, sCloumn,
                          rT.ToleranceOfHysteresisError.BindingString));
                    nvs.Add(new NPOIValue(sheetName, 18 + sRow, sCloumn + 2,
                          rT.TemperatureSetPoint.Unit));
                    nvs.Add(new NPOIValue(sheetName, 19 + sRow, sCloumn,
                          rT.HysteresisErrorStr));
                    nvs.Add(new NPOIValue(sheetName, 19 + sRow, sCloumn + 2,
                          rT.TemperatureSetPoint.Unit));
                }


            }

            // Writes the uncertainty, its unit and k of the point chosen above into rows 8 and 9,
            // columns 2 and 3.
            if (maxUncertaintyIndex != -1)
            {
                nvs.Add(new NPOIValue(sheetName, 8, 2, testData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].UncertaintyString));
                nvs.Add(new NPOIValue(sheetName, 8, 3,
                    testData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.Uncertainty.
                        Unit));
                nvs.Add(new NPOIValue(sheetName, 9, 2,
                    testData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.K));
            }

            // The unit headers are read from the first entry, so this block runs only when the
            // IndexingPoints list holds at least one entry.
            if (testData.IndexingPoints != null && testData.IndexingPoints.Count > 0)
            {
                nvs.Add(new NPOIValue(sheetName, 1, 17, testData.IndexingPoints[0].Unit));
                nvs.Add(new NPOIValue(sheetName, 1, 18, testData.IndexingPoints[0].EUnit));
                nvs.Add(new NPOIValue(sheetName, 1, 19, testData.IndexingPoints[0].Unit));
                // Writes one row per indexing point from row 2 in columns 17 to 19 (R to T): set
                // point, reading and correction. The unit headers on row 1 sit above them.
                for (int i = 0; i < testData.IndexingPoints.Count; i++)
                {
                    nvs.Add(new NPOIValue(sheetName, 2 + i, 17, testData.IndexingPoints[i].SetPoint));
                    nvs.Add(new NPOIValue(sheetName, 2 + i, 18, testData.IndexingPoints[i].BindingString));
                    nvs.Add(new NPOIValue(sheetName, 2 + i, 19, testData.IndexingPoints[i].CorrectionValueString));
                }
            }
            return nvs;
        }

        /// <summary>
        /// Adds the cover-page results for the record chosen by GetTestData(isAsLeft). Indicator
        /// error and repeatability are always added; hysteresis only when IsRoundTrip is true. Each
        /// value passes through GetStrValue, so an empty error string stays empty and any other
        /// gets a unit appended.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(Boolean isAsLeft)
        {
            List<NPOIValue> nvs = base.GetCoverResultInfo(isAsLeft);
            JJG141_2013_TestData testData = GetTestData(isAsLeft) as JJG141_2013_TestData;
            if (testData != null)
            {
                nvs.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR,
                    GetStrValue(testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr, testData),
                    isAsLeft, null));
                if (testData.IsRoundTrip)
                {
                    nvs.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR,
                        GetStrValue(testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr, testData),
                        isAsLeft, null));
                }
                nvs.AddRange(GetCoverParamResult(CoverResultItem.REPEATABILITY_ERROR,
                    GetStrValue(testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr, testData),
                    isAsLeft, null));
            }
            return nvs;
        }

        /// <summary>
        /// 必须有个值，完善看起来比较合理
        /// </summary>
        /// <param name="value"></param>
        /// <param name="testData"></param>
        /// <returns></returns>
        private string GetStrValue(string value, JJG141_2013_TestData testData)
        {
            // A null or empty error string returns "", so no unit is shown without a value.
            if (string.IsNullOrEmpty(value))
                return "";
            // The unit comes from the first set point only. If the list is empty, or its first
            // entry has another type, the value is returned without a unit. For example, "0.8"
            // becomes "0.8" followed by the unit's ToString text.
            var setPoint = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault() as NobleMetalTCSetPointDataFinalResult;
            if (setPoint != null)
            {
                return value + setPoint.TemperatureSetPoint.Unit.ToString();
            }
            return value;
        }

        #endregion
        /// <summary>
        /// Starts empty, so GetTCExtendedInformation receives "" rather than null until a round
        /// trip sets it.
        /// </summary>
        private String _GroupBinding = "";
    }
}
