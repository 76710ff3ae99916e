/*
 * Builds the lists of spreadsheet cell values (sheet, row, column, value) that fill a certificate
 * template for a thermocouple calibration record whose test data is a JJG351_1996_TestData. Each
 * override except the configuration one starts from the base class's list and appends its own
 * cells, so base cells come first. If the test data is not the expected subtype, most overrides
 * return only the base list. GetData_TestDataInfo walks the final-result set points and their
 * round trips and calls GetData_TestDataSinglePointInfo once for the ascending half and once for
 * the descending half. The two methods share state through GroupBinding: the loop must set it
 * before each helper call, because the helper reads it when building the extended thermocouple
 * text.
 */
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;
using System;
using System.Collections.Generic;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Cell addresses are fixed row and column numbers for this template, so moving a field in the
    /// template means changing the matching constants here.
    /// </summary>
    public class JJG351_1996_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// Holds the group string of the round trip currently being exported. It starts empty and
        /// keeps the last value written by the round-trip loop in GetData_TestDataInfo.
        /// </summary>
        private string _GroupBinding = "";
        public string GroupBinding
        {
            get
            {
                return _GroupBinding;
            }
            set
            {
                _GroupBinding = value;
            }
        }

        /// <summary>
        /// Adds three UUT fields in column 3 at rows 13, 15 and 17 of the info sheet. This happens
        /// only when UUTInfo is a CheapMetalTCInfo; otherwise the base list is returned unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> data = base.GetInfo_UUTInfo_UUTIndexInfo();
            CheapMetalTCInfo uutInfo = CalRecord.UUTInfo as CheapMetalTCInfo;
            if (uutInfo != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.Accuracy));
                data.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfo.SubUUTType));
                data.Add(new NPOIValue(InfoSheetName, 17, 3, uutInfo.TCDiameter));
            }
            return data;
        }

        /// <summary>
        /// Unlike the other overrides, this one starts a new list instead of extending the base
        /// one, and writes column 15 on odd rows 3 to 15. It requires TestData to be a
        /// JJG351_1996_TestData and its Profile to be a TemperatureCalibrationProfile, because both
        /// cast results are dereferenced directly.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();
            var td = TestData as JJG351_1996_TestData;
            data.Add(new NPOIValue(InfoSheetName, 3, 15, td.SetPointUnitString));
            data.Add(new NPOIValue(InfoSheetName, 7, 15, td.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            // The point-division setting is written as its enum member name through ToString.
            data.Add(new NPOIValue(InfoSheetName, 9, 15,(td.Profile as Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            data.Add(new NPOIValue(InfoSheetName, 11, 15, td.TestItemOfIndicator.CalibrationItemProfile.Groups));
            data.Add(new NPOIValue(InfoSheetName, 13, 15, td.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            // This row holds how many set points the indicator item actually has, not a profile
            // setting.
            data.Add(new NPOIValue(InfoSheetName, 15, 15, td.TestItemOfIndicator.SetPointDatas.Count));
            return data;
        }

        #region 测试结果页

        /// <summary>
        /// 结果页-仪器结果
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Appends the instrument-level results to the info sheet in a block anchored at row 3,
            // column 39. The setting text for each item goes in column 39 and its note in column
            // 40, on rows 7, 9, 11 and 13. The error and tolerance strings follow on rows 15 to
            // 25.
            List<NPOIValue> data = base.GetInfo_CalibrationResultInfo();
            var td = TestData as JJG351_1996_TestData;
            if (td != null)
            {
                // Every address below is an offset from this anchor. For example, startRow + 4 is
                // row 7, and startColumn + 1 is column 40.
                int startRow = 3;
                int startColumn = 39;
                data.Add(new NPOIValue(InfoSheetName, startRow + 4, startColumn, GetCalItemSettingTxt(td.TestItemOfAppearanceCheck)));
                data.Add(new NPOIValue(InfoSheetName, startRow + 6, startColumn, GetCalItemSettingTxt(td.TestItemOfIndicator.TestItemOfReadingError)));
                data.Add(new NPOIValue(InfoSheetName, startRow + 8, startColumn, GetCalItemSettingTxt(td.TestItemOfIndicator.TestItemOfHysteresisError)));
                data.Add(new NPOIValue(InfoSheetName, startRow + 10, startColumn, GetCalItemSettingTxt(td.TestItemOfIndicator.TestItemOfDataDifference)));
                data.Add(new NPOIValue(InfoSheetName, startRow + 4, startColumn + 1, td.TestItemOfAppearanceCheck.Note));
                data.Add(new NPOIValue(InfoSheetName, startRow + 6, startColumn + 1, td.TestItemOfIndicator.TestItemOfReadingError.Note));
                data.Add(new NPOIValue(InfoSheetName, startRow + 8, startColumn + 1, td.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                data.Add(new NPOIValue(InfoSheetName, startRow + 10, startColumn + 1, td.TestItemOfIndicator.TestItemOfDataDifference.Note));
                // Each error string is paired with its tolerance on the next even row: reading
                // error on rows 15 and 17, hysteresis on 19 and 21, and data difference on 23 and
                // 25.
                data.Add(new NPOIValue(InfoSheetName, startRow + 12, startColumn, td.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, startRow + 14, startColumn, td.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                data.Add(new NPOIValue(InfoSheetName, startRow + 16, startColumn, td.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, startRow + 18, startColumn, td.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                data.Add(new NPOIValue(InfoSheetName, startRow + 20, startColumn, td.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, startRow + 22, startColumn, td.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
            }
            return data;
        }

        /// <summary>
        /// 结果页-校准点
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            // Writes one row per set point from row 3, with the binding set point in column 43 and
            // the maximum correction value in column 44. For example, the third set point (i = 2)
            // goes on row 5.
            List<NPOIValue> data = base.GetInfo_CalibrationResultData();
            var td = TestData as JJG351_1996_TestData;
            if (td == null)
            {
                return data;
            }
            int startRow = 3;
            int startColumn = 43;
            for (int i = 0; i < td.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                // The loop stops at the first set point that is not a
                // CheapMetalTCSetPointDataFinalResult. Later set points are not written, even if
                // they have the right type.
                var sp = td.TestItemOfIndicator.SetPointDatas[i] as CheapMetalTCSetPointDataFinalResult;
                if (sp == null)
                {
                    break;
                }
                data.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn, sp.CalibrationPoint.BindingSetPoint));
                data.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 1, sp.MaxCorrectionValueStr));
            }
            return data;
        }

        #endregion 测试结果页

        #region 测试数据页

        /// <summary>
        /// 试验项目页
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // Fills the test-item page. Error and tolerance pairs go in column 2 on rows 2 to 7,
            // and the setting text of the four items goes in column 6 on rows 2 to 5.
            List<NPOIValue> data = base.GetData_TestItemInfo(testDataBase, sheetName);
            // Because this uses as, a different subtype yields null, and the method then returns
            // only the base cells.
            var td = testDataBase as JJG351_1996_TestData;//强制类型转换
            if (td != null)
            {
                data.Add(new NPOIValue(sheetName, 2, 2, td.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                data.Add(new NPOIValue(sheetName, 3, 2, td.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                data.Add(new NPOIValue(sheetName, 4, 2, td.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                data.Add(new NPOIValue(sheetName, 5, 2, td.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                data.Add(new NPOIValue(sheetName, 6, 2, td.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                data.Add(new NPOIValue(sheetName, 7, 2, td.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                data.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(td.TestItemOfAppearanceCheck)));
                data.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(td.TestItemOfIndicator.TestItemOfReadingError)));
                data.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(td.TestItemOfIndicator.TestItemOfHysteresisError)));
                data.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(td.TestItemOfIndicator.TestItemOfDataDifference)));
            }
            return data;
        }

        /// <summary>
        /// 试验数据页
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Lays out the summary and raw data for every set point on the data sheet. It also
            // remembers which set point has the largest uncertainty, so that value can be written
            // to the page header after the loop.
            List<NPOIValue> data = base.GetData_TestDataInfo(testDataBase, sheetName);
            var td = testDataBase as JJG351_1996_TestData;
            if (td == null)
            {
                return data;
            }
            // A value of -1 means no set point with an uncertainty has been seen yet. After that,
            // it holds the index of the set point with the largest uncertainty value. Because the
            // comparison below is strict, ties keep the earlier set point.
            int index = -1;
            for (int i = 0; i < td.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                var sp = td.TestItemOfIndicator.SetPointDatas[i] as CheapMetalTCSetPointDataFinalResult;
                if (sp == null)
                {
                    break;
                }
                // Each set point owns an 8-column block that starts at column 5, so i = 0 uses
                // column 5, i = 1 uses 13, and i = 2 uses 21. Summary rows run from 28 to 41
                // relative to row 31.
                int startRow = 31;
                int startColumn = 5 + 8 * i;
                // The unit header is shared by all blocks, so it is written only once, at row 26,
                // column 7.
                if (i == 0) data.Add(new NPOIValue(sheetName, startRow - 5, 7, sp.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, startRow - 3, startColumn, sp.CalibrationPoint.BindingSetPoint));
                data.Add(new NPOIValue(sheetName, startRow, startColumn, sp.AverageString));
                data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sp.ToleranceOfDifference.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sp.DifferenceString));
                data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sp.ToleranceOfMaxReadingError.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sp.MaxReadingErrorStr));
                data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sp.ToleranceOfHysteresisError.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sp.HysteresisErrorStr));
                // A null Passed value is treated the same as false, so an undecided set point is
                // reported as not passed.
                CalibrationRecordTestItemStatus er = (sp.Passed == null || sp.Passed == false) ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                // The conclusion goes on row 41, below the uncertainty rows 38 to 40.
                data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, GetCalItemSettingTxt(er, "Conclusion", true)));
                // The uncertainty rows are filled only when an uncertainty exists, and only those
                // set points can become the header's largest-uncertainty candidate. Row 40
                // combines value, unit and coverage factor into one text, for example "U=0.5℃ ,
                // k=2".
                if (sp.Uncertainty != null)
                {
                    data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, sp.UncertaintyString));
                    data.Add(new NPOIValue(sheetName, startRow + 7, startColumn + 1, sp.Uncertainty.Uncertainty.Unit));
                    data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, sp.Uncertainty.K));
                    data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, "U=" + sp.UncertaintyString + sp.Uncertainty.Uncertainty.Unit + " , k=" + sp.Uncertainty.K));
                    if (index == -1)
                    {
                        index = i;
                    }
                    else
                    {
                        // This compares uncertainty values directly and ignores their units. It
                        // replaces the candidate only when the new value is strictly larger.
                        if (td.TestItemOfIndicator.SetPointDatas[index].Uncertainty.Uncertainty.Value < sp.Uncertainty.Uncertainty.Value)
                        {
                            index = i;
                        }
                    }
                }
                // Moving one column right puts each unit next to its value on rows 31 to 37. The
                // round-trip section below computes its own column, so this shift does not affect
                // it.
                startColumn++;
                data.Add(new NPOIValue(sheetName, startRow, startColumn, ((sp.TestData as TemperatureTestData).DUTOutputSingalUnitString)));
                data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sp.MaxDifferenceUnitStr));
                data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sp.MaxDifferenceUnitStr));
                data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sp.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sp.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sp.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sp.TemperatureSetPoint.Unit));
                // Each round trip of the set point gets its own band of rows. The loop stops at
                // the first entry that is not a CheapMetalTCRoundTripSetPointData.
                for (int j = 0; j < sp.RoundTripSetPointData.Count; j++)
                {
                    var sp1 = sp.RoundTripSetPointData[j] as CheapMetalTCRoundTripSetPointData;
                    if (sp1 == null)
                    {
                        break;
                    }
                    // This must run before the two helper calls, because the helper reads
                    // GroupBinding when building the extended thermocouple text for this round
                    // trip.
                    GroupBinding = sp1.GroupBindingString;
                    // Bands are 110 rows tall and start at row 62, so j = 0 starts at row 62 and j
                    // = 1 at row 172. Columns reuse the set point's 8-column block: the ascending
                    // half starts at its first column and the descending half 4 columns to the
                    // right.
                    int firstRow = 62 + 110 * j;
                    int firstColumn = 5 + 8 * i;
                    // As with the summary header, the unit header is written only for the first
                    // set point, at firstRow - 8 (row 54 for the first band).
                    if (i == 0) data.Add(new NPOIValue(sheetName, firstRow - 8, 7, sp1.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, firstRow - 6, firstColumn, sp1.CalibrationPoint.BindingSetPoint));
                    GetData_TestDataSinglePointInfo(data, sp1.AscSetPointData, sheetName, firstRow, firstColumn);
                    GetData_TestDataSinglePointInfo(data, sp1.DescSetPointData, sheetName, firstRow, firstColumn + 4);
                    // This is the same +47 shift the helper applies to its detailed block. Offsets
                    // 16, 18 and 19 are ones the helper leaves empty in the ascending columns, so
                    // these cells sit between its rows. For j = 0 they land on rows 125, 127 and
                    // 128.
                    firstRow += 47;
                    data.Add(new NPOIValue(sheetName, (16) + firstRow, firstColumn, sp1.MaxReadingErrorStr));
                    data.Add(new NPOIValue(sheetName, (16) + firstRow, firstColumn + 2, sp1.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, (18) + firstRow, firstColumn, sp1.ToleranceOfHysteresisError.BindingString));
                    data.Add(new NPOIValue(sheetName, (18) + firstRow, firstColumn + 2, sp1.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, (19) + firstRow, firstColumn, sp1.HysteresisErrorStr));
                    data.Add(new NPOIValue(sheetName, (19) + firstRow, firstColumn + 2, sp1.TemperatureSetPoint.Unit));
                }
            }

            // If any set point had an uncertainty, the largest one is written to the page header:
            // value and unit on row 8, and the coverage factor on row 9.
            if (index != -1)
            {
                data.Add(new NPOIValue(sheetName, 8, 2, td.TestItemOfIndicator.SetPointDatas[index].UncertaintyString));
                data.Add(new NPOIValue(sheetName, 8, 3, td.TestItemOfIndicator.SetPointDatas[index].Uncertainty.Uncertainty.Unit));
                data.Add(new NPOIValue(sheetName, 9, 2, td.TestItemOfIndicator.SetPointDatas[index].Uncertainty.K));
            }

            return data;
        }

        /// <summary>
        /// Appends one direction's readings and computed values for a single set point at the given
        /// anchor, and returns the same list it was given. If the data is not a
        /// CheapMetalTCSetPointData, nothing is added. Rows run from startRow (unit headers)
        /// through startRow + 92 (timing row of the detailed block).
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            var sp = sPBase as CheapMetalTCSetPointData;
            if (sp == null)
            {
                return data;
            }
            // The header row labels the UUT reading, electrical and cold-end columns, which are
            // offsets 0, 1 and 3. Offset 2 is left empty here.
            data.Add(new NPOIValue(sheetName, startRow, startColumn, (sp.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 1, (sp.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 3, sp.TemperatureSetPoint.Unit));
            // The loop count comes from UUTData, but the electrical and cold-end lists are indexed
            // with the same j, so they must be at least as long. Rows startRow + 1 to startRow +
            // 20 leave room for up to 20 readings before the average row at startRow + 21.
            for (int j = 0; j < sp.UUTData.Count; j++)
            {
                data.Add(new NPOIValue(sheetName, (startRow + 1) + j, startColumn, sp.UUTData[j].BindingString));
                data.Add(new NPOIValue(sheetName, (startRow + 1) + j, startColumn + 1, sp.UUTElectricityData[j].BindingString));
                data.Add(new NPOIValue(sheetName, (startRow + 1) + j, startColumn + 3, sp.CoolEndUUTTemperatureData[j].BindingString));
            }
            data.Add(new NPOIValue(sheetName, (startRow + 21), startColumn, sp.UUTAverageString));
            data.Add(new NPOIValue(sheetName, (startRow + 21), startColumn + 1, sp.UUTElectricityAverageString));
            data.Add(new NPOIValue(sheetName, (startRow + 21), startColumn + 3, sp.CoolEndUUTTemperatureString));

            // The reference section mirrors the UUT section: headers at +24, readings from +25 and
            // averages at +45. It uses all four columns, including offset 2 for the reference's
            // electrical values.
            data.Add(new NPOIValue(sheetName, (startRow + 24), startColumn, sp.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, (startRow + 24), startColumn + 1, sp.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, (startRow + 24), startColumn + 2, sp.Reference?.ElectricUnitString));
            data.Add(new NPOIValue(sheetName, (startRow + 24), startColumn + 3, sp.TemperatureSetPoint.Unit));
            // As above, RefData sets the count and the other three reference lists are indexed in
            // step with it.
            for (int j = 0; j < sp.RefData.Count; j++)
            {
                data.Add(new NPOIValue(sheetName, (startRow + 25) + j, startColumn, sp.RefData[j].BindingString));
                data.Add(new NPOIValue(sheetName, (startRow + 25) + j, startColumn + 1, sp.RefTemperatureData[j].BindingString));
                data.Add(new NPOIValue(sheetName, (startRow + 25) + j, startColumn + 2, sp.RefElectricityData[j].BindingString));
                data.Add(new NPOIValue(sheetName, (startRow + 25) + j, startColumn + 3, sp.CoolEndRefTemperatureData[j].BindingString));
            }
            data.Add(new NPOIValue(sheetName, (startRow + 45), startColumn, sp.RefAverageString));
            data.Add(new NPOIValue(sheetName, (startRow + 45), startColumn + 1, sp.RefTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, (startRow + 45), startColumn + 2, sp.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, (startRow + 45), startColumn + 3, sp.CoolEndRefTemperatureString));

            // Shifts the anchor to the detailed block, and every later offset is relative to this
            // new row. For example, a band starting at row 62 puts the block at row 109.
            startRow += 47;
            data.Add(new NPOIValue(sheetName, startRow, startColumn, sp.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, (sp.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sp.NominalUUTDCString));
            // The unit is built as output-signal unit per temperature unit, matching the sample in
            // the trailing comment.
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, (sp.TestData as TemperatureTestData).DUTOutputSingalUnitString + "/" + sp.TemperatureSetPoint.Unit.ToString()));//"μV/℃"
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sp.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sp.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn + 2, sp.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sp.RefDCValueString));
            // The rate unit is left empty when there is no nominal reference value string, so the
            // unit does not appear beside an empty value.
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn + 2, string.IsNullOrEmpty(sp.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", sp.NominalRefEValueUnitString, sp.TemperatureSetPoint.Unit))); ;
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sp.Reference?.TempSensorGraduation));
            // The graduation letter is mapped to a code cell: "S" gives "0", "B" gives "1", and
            // anything else gives "2", including a missing Reference, whose graduation comes
            // through as null.
            string str2 = string.Empty;
            if (sp.Reference?.TempSensorGraduation == "S")
                str2 = "0";
            else if (sp.Reference?.TempSensorGraduation == "B")
                str2 = "1";
            else
                str2 = "2";
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn + 2, str2));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sp.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, sp.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, sp.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, sp.Reference?.DueDate));
            // This uses an explicit null check instead of ?., so a missing electrical reference
            // writes an empty string rather than null.
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, sp.EReference == null ? "" : sp.EReference.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, sp.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, sp.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn, sp.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 1, sp.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 2, sp.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, sp.eString));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, (sp.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn, sp.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn + 2, sp.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn, sp.DeltaString_t));
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn + 2, sp.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, sp.CorrectedString_t));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, sp.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn, sp.CompensatingValue));
            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn + 2, "μV"));
            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn + 3, sp.CompensatingCableSpecification));
            // The correction value depends on the reference type. A temperature-gauge reference
            // uses the reference correction value; any other type uses the electrical reference's
            // correction value.
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, (sp.ReferenceType == TSetPointReferenceType.TemperatureGauge) ? sp.RefCorrectionValue : sp.ERefCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, sp.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn, sp.EUUTCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn + 2, (sp.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 23, startColumn, sp.DeltaString_e));
            // Converts the temperature correction into the signal domain by multiplying it by the
            // nominal DC value. It then rounds the product to the UUT's decimal digits; for
            // example, 0.2 × 41.3 with 1 digit gives 8.3 under ordinary rounding.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, DecimalDigitsRound.Round(sp.RealTemperatureCorrectionValue * sp.NominalUUTDC, sp.TestData.UUTDecimalDigits)));
            // tcInfo is null when the UUT is not a CheapMetalTCInfo. It is passed on together with
            // the GroupBinding value that the calling loop set for this round trip.
            var tcInfo = CalRecord.UUTInfo as CheapMetalTCInfo;
            var strTcInfo = GetTCExtendedInformation(sp, GroupBinding, tcInfo);
            data.Add(new NPOIValue(sheetName, startRow + 25, startColumn, strTcInfo));
            data.Add(new NPOIValue(sheetName, startRow + 26, startColumn, sp.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 27, startColumn, sp.Reference?.Model));
            data.Add(new NPOIValue(sheetName, startRow + 28, startColumn, sp.Reference?.CalDate));
            data.Add(new NPOIValue(sheetName, startRow + 29, startColumn, sp.Reference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 30, startColumn, sp.Reference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, startRow + 31, startColumn, sp.Reference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName, startRow + 32, startColumn, sp.Reference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName, startRow + 33, startColumn, sp.Reference?.Multimeter_Range));
            data.Add(new NPOIValue(sheetName, startRow + 34, startColumn, sp.EReference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 35, startColumn, sp.EReference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 36, startColumn, sp.EReference?.Model));
            data.Add(new NPOIValue(sheetName, startRow + 37, startColumn, sp.EReference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 38, startColumn, sp.EReference?.CalDate));
            data.Add(new NPOIValue(sheetName, startRow + 39, startColumn, sp.EReference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 40, startColumn, sp.EReference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 41, startColumn, sp.EReference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, startRow + 42, startColumn, sp.EReference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName, startRow + 43, startColumn, sp.EReference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName, startRow + 44, startColumn, sp.EReference?.Multimeter_Range));
            // Start, finish and elapsed time share the last row of the block, at offset 45. Each
            // is written as null when its value is absent, because of the ?. operator.
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, sp.StartTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 1, sp.FinishTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2, sp.TestElapsedTime?.ToString()));

            return data;
        }

        #endregion 测试数据页
    }
}
