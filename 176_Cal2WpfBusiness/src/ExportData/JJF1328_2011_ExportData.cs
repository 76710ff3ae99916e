/*
 * Maps a pressure-regulator calibration record and its JJF1328_2011_TestData onto fixed cells of a
 * spreadsheet certificate template. Each override returns a list of NPOIValue entries, each giving
 * a sheet name, row, column and value. The raw-record overrides write unit information, item
 * settings and measured points to InfoSheetName. The certificate overrides write tolerances, item
 * settings, per-point expressions and per-set-point summaries to a sheet name the caller passes
 * in. High and low ranges are handled by parallel blocks, and the low block is skipped when the
 * regulator or the test data says to ignore the low-pressure gauge. The methods share no state of
 * their own, except that GetInfo_CalibrationResultInfo fills empty result messages on the test
 * data it reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.ExportData
{
   /// <summary>
   /// The overrides that downcast the record or test data return an empty list, or only the base
   /// cells, when the cast fails. A record of another type therefore yields no cells instead of an
   /// error. Row and column numbers are tied to one template layout, so moving a cell in the
   /// template means changing the matching literal here.
   /// </summary>
   public class JJF1328_2011_ExportData : PressureExportDataBase
    {
        /// <summary>
        /// 高压力计量单元表达式的起始行
        /// </summary>
        private const int HIGHFIRSTLINE = 24;
        /// <summary>
        /// 低压计量单元表达式的起始行
        /// </summary>
        private const int LOWFIRSTLINE = 128;
        /// <summary>
        /// 表达式数据行的间隔总行数
        /// </summary>
        private const int INTERVALSROWNUMBER = 35;
        /// <summary>
        /// 计量结果的高压力计量单元偏差值表达式起始行
        /// </summary>
        private const int HIGHFINALRESULTROWNUMBER = 233;
        /// <summary>
        /// 计量结果的第二量程偏差值表达式起始行
        /// </summary>
        private const int LOWFINALRESULTROWNUMBER = LOWFIRSTLINE + (4 * INTERVALSROWNUMBER);

        #region 生成原始记录
        /// <summary>
        /// 获取“被测件信息”S1370信息集合
        /// </summary>
        /// <remarks>
        /// S1370  计量器具信息
        /// </remarks>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Starts empty and never calls the base implementation. When CalRecord.UUTInfo is not
            // a PressureRegulatorInfo, the method returns no cells at all.
            List<NPOIValue> lstNpoiValue = new List<NPOIValue>();
            var pressureRegulator = CalRecord.UUTInfo as PressureRegulatorInfo;
            if (pressureRegulator!=null)
            {

                // Column 3 holds the high-range, first-module values from row 3 down to row 22.
                // Rows 4, 6, 12, 14 and 20 are not written by this method.
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 3, 3, pressureRegulator.ServiceCondition));
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 5, 3, pressureRegulator.SensorType));
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 7, 3, pressureRegulator.InnerModule1SN));
                // ExtendInfo and HighGaugeInfo are reached through null propagation. A missing
                // gauge record therefore writes a null value for model, manufacturer and rated
                // pressure instead of stopping the export.
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 8, 3, pressureRegulator.ExtendInfo?.HighGaugeInfo?.Model));
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 9, 3, pressureRegulator.Range));
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 10, 3, pressureRegulator.ExtendInfo?.HighGaugeInfo?.Manufacturer));
                // Row 9 receives the whole Range object. Rows 11, 13 and 15 receive its lower
                // bound, upper bound and unit as separate values.
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 11, 3, pressureRegulator.Range.Down.P));
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 13, 3, pressureRegulator.Range.Up.P));
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 15, 3, pressureRegulator.Range.Unit));
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 16, 3, pressureRegulator.ExtendInfo?.HighGaugeInfo?.RatedPressure));
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 17, 3, pressureRegulator.Accuracy));
                // The default value for the accuracy cell is the raw FSPercent, boxed as a double,
                // or null when Accuracy is null. Row 17 has already received the whole Accuracy
                // object.
                object accuracyHighGauge = pressureRegulator.Accuracy?.FSPercent;
                // Only a verification-level accuracy whose FSPercent is a whole number is replaced
                // by a one-decimal string. For example, 1 becomes "1.0", while 1.6 stays the
                // double 1.6.
                if (pressureRegulator.Accuracy != null && pressureRegulator.Accuracy.Type == AccuracyType.VerificationLevel)
                {
                    // NaN is tested first because NaN % 1 is also NaN; such a value is left as the
                    // raw NaN double.
                    if (!double.IsNaN(pressureRegulator.Accuracy.FSPercent))
                    {
                        // A remainder of zero after % 1 means the double has no fractional part.
                        // For example, 2.0 % 1 is 0 and 2.5 % 1 is 0.5.
                        bool isInt = (pressureRegulator.Accuracy.FSPercent) % 1 == 0;
                        if (isInt)
                        {
                            accuracyHighGauge = pressureRegulator.Accuracy.FSPercent.ToString("f1");
                        }
                    }
                }
                // Row 18 gets the possibly reformatted value, so the template shows "1.0" rather
                // than "1" for whole-number verification levels.
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 18, 3, accuracyHighGauge));
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 19, 3, pressureRegulator.Resolution));
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 21, 3, pressureRegulator.StopPin));
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 22, 3, pressureRegulator.Uncertainty1));
                // Low-range rows 24 to 39 are written only when the regulator does not ignore its
                // low-pressure gauge. Otherwise those template cells are left as they are.
                if (!pressureRegulator.IgnoreLowPressureGauge())
                {
                    // Mirrors the high-range block 17 rows lower: InnerModule1SN at row 7 pairs
                    // with InnerModule2SN at row 24, and StopPin at row 21 pairs with StopPin2 at
                    // row 38. Service condition and sensor type have no low-range row.
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 24, 3, pressureRegulator.InnerModule2SN));
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 25, 3, pressureRegulator.ExtendInfo?.LowGaugeInfo?.Model));
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 26, 3, pressureRegulator.Range2));
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 27, 3, pressureRegulator.ExtendInfo?.LowGaugeInfo?.Manufacturer));
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 28, 3, pressureRegulator.Range2.Down.P));
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 30, 3, pressureRegulator.Range2.Up.P));
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 32, 3, pressureRegulator.Range2.Unit));
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 33, 3, pressureRegulator.ExtendInfo?.LowGaugeInfo?.RatedPressure));
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 34, 3, pressureRegulator.Accuracy2));
                    // Applies the same whole-number formatting rule to Accuracy2 as was applied to
                    // Accuracy. For example, a verification level of 4 is written to row 35 as
                    // "4.0".
                    object accuracyLowGauge = pressureRegulator.Accuracy2?.FSPercent;
                    if (pressureRegulator.Accuracy2 != null && pressureRegulator.Accuracy2.Type == AccuracyType.VerificationLevel)
                    {
                        if (!double.IsNaN(pressureRegulator.Accuracy2.FSPercent))
                        {
                            bool isInt = (pressureRegulator.Accuracy2.FSPercent) % 1 == 0;
                            if (isInt)
                            {
                                accuracyLowGauge = pressureRegulator.Accuracy2.FSPercent.ToString("f1");
                            }
                        }
                    }
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 35, 3, accuracyLowGauge));
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 36, 3, pressureRegulator.Resolution2));
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 38, 3, pressureRegulator.StopPin2));
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 39, 3, pressureRegulator.Uncertainty2));
                }
 
            }

            // Returns an empty list, never null, when the record type does not match.
            return lstNpoiValue;
        }

        /// <summary>
        /// Extends the base result cells with this procedure's item settings, notes, overall result
        /// and measured points. These go to InfoSheetName in columns 20 to 38.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Appends to the list from the base implementation, so every base cell is kept and
            // this method only adds entries after it.
            var lstNpoiValue = base.GetInfo_CalibrationResultInfo();
            // When TestData is not JJF1328_2011_TestData, the base list is returned unchanged.
            var testData = TestData as JJF1328_2011_TestData;
            if (testData != null)
            {
                // Before any cell is written, empty result messages on each range are filled from
                // the ToString of the matching test item. This changes the shared test data, so
                // any later reader of the same object sees the filled messages.
                if (testData.HighTestData != null)
                {
                    // Only null or empty messages are replaced; a message that is already set is
                    // kept as it is.
                    if (string.IsNullOrEmpty(testData.HighTestData.ReadingErrorResultMessage))
                    {
                        testData.HighTestData.ReadingErrorResultMessage = testData.HighTestData.TestItemOfReadingError.ToString();
                    }
                    if (string.IsNullOrEmpty(testData.HighTestData.HysteresisErrorResultMessage))
                    {
                        testData.HighTestData.HysteresisErrorResultMessage = testData.HighTestData.TestItemOfHysteresisError.ToString();
                    }
                    if (string.IsNullOrEmpty(testData.HighTestData.TappedChangesResultMessage))
                    {
                        testData.HighTestData.TappedChangesResultMessage = testData.HighTestData.TestItemOfTappedChanges.ToString();
                    }
                }
                // The low range gets the same defaulting even when the low gauge is ignored,
                // because this block does not check IsIgnoreLowPressureGauge.
                if (testData.LowTestData != null)
                {
                    if (string.IsNullOrEmpty(testData.LowTestData.ReadingErrorResultMessage))
                    {
                        testData.LowTestData.ReadingErrorResultMessage = testData.LowTestData.TestItemOfReadingError.ToString();
                    }
                    if (string.IsNullOrEmpty(testData.LowTestData.HysteresisErrorResultMessage))
                    {
                        testData.LowTestData.HysteresisErrorResultMessage = testData.LowTestData.TestItemOfHysteresisError.ToString();
                    }
                    if (string.IsNullOrEmpty(testData.LowTestData.TappedChangesResultMessage))
                    {
                        testData.LowTestData.TappedChangesResultMessage = testData.LowTestData.TestItemOfTappedChanges.ToString();
                    }
                }


                // Rows 7 and 9 hold the tightness and safety-valve checks. Column 20 gets the
                // setting text from GetCalItemSettingTxt, and column 21 gets the item's raw Note.
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(testData.TestItemOfTightnessCheckWithCode)));
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(testData.TestItemOfSafetyValveCheckWithCode)));
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 7, 21, testData.TestItemOfTightnessCheckWithCode.Note));
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 9, 21, testData.TestItemOfSafetyValveCheckWithCode.Note));
                //高量程指针压力表检定数据(新系统)
                if (testData.HighTestData != null)
                {
                    // High-range item settings fill column 20 from row 12 to row 16. Only zero
                    // error (row 12) and indicator smoothness (row 16) also get a note in column
                    // 21.
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 12, 20, GetCalItemSettingTxt(testData.HighTestData.TestItemOfIsPassZeroErrorWithCode)));//零位误差检定
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(testData.HighTestData.TestItemOfReadingErrorWithCode)));//示值误差检定
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 14, 20, GetCalItemSettingTxt(testData.HighTestData.TestItemOfHysteresisErrorWithCode)));//回程误差检定
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 15, 20, GetCalItemSettingTxt(testData.HighTestData.TestItemOfTappedChangesWithCode)));//轻敲位移检定
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 16, 20, GetCalItemSettingTxt(testData.HighTestData.TestItemOfIndicatorSmothnessWithCode)));//指针平稳性检定
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 12, 21, testData.HighTestData.TestItemOfIsPassZeroErrorWithCode.Note));
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 16, 21, testData.HighTestData.TestItemOfIndicatorSmothnessWithCode.Note));

                }
                // Low-range items use rows 21 to 25, nine rows below the high-range items. They
                // are skipped when the low gauge is flagged as ignored, even if LowTestData
                // exists.
                if (testData.LowTestData != null && testData.IsIgnoreLowPressureGauge == false)
                {
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 21, 20, GetCalItemSettingTxt(testData.LowTestData.TestItemOfIsPassZeroErrorWithCode)));//零位误差检定
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 22, 20, GetCalItemSettingTxt(testData.LowTestData.TestItemOfReadingErrorWithCode)));//示值误差检定
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 23, 20, GetCalItemSettingTxt(testData.LowTestData.TestItemOfHysteresisErrorWithCode)));//回程误差检定
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 24, 20, GetCalItemSettingTxt(testData.LowTestData.TestItemOfTappedChangesWithCode)));//轻敲位移检定
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 25, 20, GetCalItemSettingTxt(testData.LowTestData.TestItemOfIndicatorSmothnessWithCode)));//指针平稳性检定
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 21, 21, testData.LowTestData.TestItemOfIsPassZeroErrorWithCode.Note));
                    lstNpoiValue.Add(new NPOIValue(InfoSheetName, 25, 21, testData.LowTestData.TestItemOfIndicatorSmothnessWithCode.Note));
                }
                // The overall TestResult is written as is to row 28, column 20, whatever range
                // data is present.
                lstNpoiValue.Add(new NPOIValue(InfoSheetName, 28, 20, testData.TestResult));




                //高量程数据记录
                //测量数据
                int j = 0;
                // Measured high-range points go down from row 3 in columns 27 to 32: sequence
                // number, set point, ascending and descending reference values, then ascending and
                // descending tapped values.
                if (testData.HighTestData != null && testData.HighTestData.PressureData != null && testData.HighTestData.PressureData.Count > 0)
                {
                    for (int i = 0; i < testData.HighTestData.PressureData.Count; i++)
                    {
                        var roundTripRegulatorSetPointData = testData.HighTestData.PressureData[i];
                        // A null entry is skipped without advancing j, so later points move up and
                        // no blank row is left. For example, entries [a, null, b] land on rows 3
                        // and 4.
                        if (roundTripRegulatorSetPointData == null)
                        {
                            continue;
                        }
                        // Row 3 + j counts written points, not list positions. Sequence number and
                        // set point come from the point's CalibrationPoint rather than from the
                        // point itself.
                        lstNpoiValue.Add(new NPOIValue(InfoSheetName, 3 + j, 27, roundTripRegulatorSetPointData.CalibrationPoint.SequenceNumber));
                        lstNpoiValue.Add(new NPOIValue(InfoSheetName, 3 + j, 28, roundTripRegulatorSetPointData.CalibrationPoint.SetPoint));
                        lstNpoiValue.Add(new NPOIValue(InfoSheetName, 3 + j, 29, roundTripRegulatorSetPointData.AscRefValueString));
                        lstNpoiValue.Add(new NPOIValue(InfoSheetName, 3 + j, 30, roundTripRegulatorSetPointData.DescRefValueString));
                        lstNpoiValue.Add(new NPOIValue(InfoSheetName, 3 + j, 31, roundTripRegulatorSetPointData.AscTappedValueString));
                        lstNpoiValue.Add(new NPOIValue(InfoSheetName, 3 + j, 32, roundTripRegulatorSetPointData.DescTappedValueString));

                        // j increases only after a point has been written, so it equals the number
                        // of non-null points written so far.
                        j++;
                    }
                }

                //低量程数据记录
                //测量数据
                j = 0;
                // With j reset to 0, low-range points also start at row 3 but sit beside the high
                // range in columns 33 to 38. The ignore flag is checked here as well.
                if (testData.LowTestData != null && testData.LowTestData.PressureData != null && testData.LowTestData.PressureData.Count > 0 && !testData.IsIgnoreLowPressureGauge)
                {
                    for (int i = 0; i < testData.LowTestData.PressureData.Count; i++)
                    {
                        var roundTripRegulatorSetPointData = testData.LowTestData.PressureData[i];
                        if (roundTripRegulatorSetPointData == null)
                        {
                            continue;
                        }
                        // Uses the same six-column pattern as the high range, shifted six columns
                        // to the right.
                        lstNpoiValue.Add(new NPOIValue(InfoSheetName, 3 + j, 33, roundTripRegulatorSetPointData.CalibrationPoint.SequenceNumber));
                        lstNpoiValue.Add(new NPOIValue(InfoSheetName, 3 + j, 34, roundTripRegulatorSetPointData.CalibrationPoint.SetPoint));
                        lstNpoiValue.Add(new NPOIValue(InfoSheetName, 3 + j, 35, roundTripRegulatorSetPointData.AscRefValueString));
                        lstNpoiValue.Add(new NPOIValue(InfoSheetName, 3 + j, 36, roundTripRegulatorSetPointData.DescRefValueString));
                        lstNpoiValue.Add(new NPOIValue(InfoSheetName, 3 + j, 37, roundTripRegulatorSetPointData.AscTappedValueString));
                        lstNpoiValue.Add(new NPOIValue(InfoSheetName, 3 + j, 38, roundTripRegulatorSetPointData.DescTappedValueString));

                        j++;
                    }
                }

            }

            // Returns the base cells plus these additions; when the test-data type does not match,
            // only the base cells are returned.
            return lstNpoiValue;
        }
        #endregion

        #region 生成证书
        /// <summary>
        /// 获取“检定项目”信息集合
        /// </summary>
        /// <remarks>
        /// 获取允许误差
        /// </remarks>
        /// <param name="testDataBase"></param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // Builds the certificate's test-item cells from scratch, with no base cells, on the
            // caller's sheetName. The list stays empty when testDataBase is not
            // JJF1328_2011_TestData.
            var lstNpoiValue = new List<NPOIValue>();
            // The downcast uses the argument, not the TestData property, so the caller decides
            // which test data is exported.
            var testData = testDataBase as JJF1328_2011_TestData;
            if (testData != null)
            {
                #region 高量程 允许误差
                //数字系统使用
                //示值误差允许值
                //回程误差允许值
                //示值变动性误差允许值
                //高量程
                if (testData.HighTestData != null)
                {
                    //示值误差允许值
                    lstNpoiValue.Add(new NPOIValue(sheetName, 2, 1, testData.HighTestData.ToleranceOfReading));
                    // Each error type has its own column: 1 for reading, 3 for hysteresis and 5
                    // for tapped changes. The tolerance goes in row 2, the maximum error string in
                    // row 3, and the percent form lower down, in row 10 for reading and row 8 for
                    // the other two.
                    lstNpoiValue.Add(new NPOIValue(sheetName, 3, 1, testData.HighTestData.MaxReadingErrorStr));
                    lstNpoiValue.Add(new NPOIValue(sheetName, 10, 1, testData.HighTestData.MaxReadingErrorPercentStr));

                    //回程误差允许值
                    lstNpoiValue.Add(new NPOIValue(sheetName, 2, 3, testData.HighTestData.ToleranceOfHysteresisError));
                    lstNpoiValue.Add(new NPOIValue(sheetName, 3, 3, testData.HighTestData.MaxHysteresisErrorStr));
                    lstNpoiValue.Add(new NPOIValue(sheetName, 8, 3, testData.HighTestData.MaxHysteresisErrorPercentStr));

                    //示值变动性误差允许值
                    lstNpoiValue.Add(new NPOIValue(sheetName, 2, 5, testData.HighTestData.ToleranceOfTappedChanges));
                    lstNpoiValue.Add(new NPOIValue(sheetName, 3, 5, testData.HighTestData.MaxTappedChangesStr));
                    lstNpoiValue.Add(new NPOIValue(sheetName, 8, 5, testData.HighTestData.MaxTappedChangesPercentStr));




                    //检定项目
                    lstNpoiValue.Add(new NPOIValue(sheetName, 6, 7, GetCalItemSettingTxt(testData.HighTestData.TestItemOfIsPassZeroErrorWithCode)));//零位误差检定
                    // High-range item settings go down column 7 every two rows, from row 6 (zero
                    // error) to row 14 (indicator smoothness).
                    lstNpoiValue.Add(new NPOIValue(sheetName, 8, 7, GetCalItemSettingTxt(testData.HighTestData.TestItemOfReadingErrorWithCode)));//示值误差检定
                    lstNpoiValue.Add(new NPOIValue(sheetName, 10, 7, GetCalItemSettingTxt(testData.HighTestData.TestItemOfHysteresisErrorWithCode)));//回程误差检定
                    lstNpoiValue.Add(new NPOIValue(sheetName, 12, 7, GetCalItemSettingTxt(testData.HighTestData.TestItemOfTappedChangesWithCode)));//轻敲位移检定
                    lstNpoiValue.Add(new NPOIValue(sheetName, 14, 7, GetCalItemSettingTxt(testData.HighTestData.TestItemOfIndicatorSmothnessWithCode)));//指针平稳性检定

                }

                #endregion


                #region 低量程 允许误差
                //数字系统使用
                //示值误差允许值
                //回程误差允许值
                //示值变动性误差允许值
                //低量程
                if (testData.LowTestData != null && testData.IsIgnoreLowPressureGauge == false)
                {
                    //示值误差允许值
                    lstNpoiValue.Add(new NPOIValue(sheetName, 5, 1, testData.LowTestData.ToleranceOfReading));
                    // The low range mirrors this layout. Tolerances are in row 5 and maximum
                    // errors in row 6 of the same columns, percent forms are in rows 11 and 9, and
                    // item settings run down column 10 from row 6 to row 14.
                    lstNpoiValue.Add(new NPOIValue(sheetName, 6, 1, testData.LowTestData.MaxReadingErrorStr));
                    lstNpoiValue.Add(new NPOIValue(sheetName, 11, 1, testData.LowTestData.MaxReadingErrorPercentStr));

                    //回程误差允许值
                    lstNpoiValue.Add(new NPOIValue(sheetName, 5, 3, testData.LowTestData.ToleranceOfHysteresisError));
                    lstNpoiValue.Add(new NPOIValue(sheetName, 6, 3, testData.LowTestData.MaxHysteresisErrorStr));
                    lstNpoiValue.Add(new NPOIValue(sheetName, 9, 3, testData.LowTestData.MaxHysteresisErrorPercentStr));

                    //示值变动性误差允许值
                    lstNpoiValue.Add(new NPOIValue(sheetName, 5, 5, testData.LowTestData.ToleranceOfTappedChanges));
                    lstNpoiValue.Add(new NPOIValue(sheetName, 6, 5, testData.LowTestData.MaxTappedChangesStr));
                    lstNpoiValue.Add(new NPOIValue(sheetName, 9, 5, testData.LowTestData.MaxTappedChangesPercentStr));


                    //检定项目
                    lstNpoiValue.Add(new NPOIValue(sheetName, 6, 10, GetCalItemSettingTxt(testData.LowTestData.TestItemOfIsPassZeroErrorWithCode)));//零位误差检定
                    // Column 10 keeps the high range's two-row step, so each low-range item sits
                    // on the same row as its high-range counterpart in column 7.
                    lstNpoiValue.Add(new NPOIValue(sheetName, 8, 10, GetCalItemSettingTxt(testData.LowTestData.TestItemOfReadingErrorWithCode)));//示值误差检定
                    lstNpoiValue.Add(new NPOIValue(sheetName, 10, 10, GetCalItemSettingTxt(testData.LowTestData.TestItemOfHysteresisErrorWithCode)));//回程误差检定
                    lstNpoiValue.Add(new NPOIValue(sheetName, 12, 10, GetCalItemSettingTxt(testData.LowTestData.TestItemOfTappedChangesWithCode)));//轻敲位移检定
                    lstNpoiValue.Add(new NPOIValue(sheetName, 14, 10, GetCalItemSettingTxt(testData.LowTestData.TestItemOfIndicatorSmothnessWithCode)));//指针平稳性检定

                }
                #endregion

                #region 原始记录
                // The unit's Uncertainty is read from testData.UUTInfo, not from CalRecord. It is
                // written to row 8, column 1 only when that object is a PressureRegulatorInfo,
                // whether or not either range has data.
                var pressureRegulatorInfo = testData.UUTInfo as PressureRegulatorInfo;
                if (pressureRegulatorInfo != null)
                {

                    lstNpoiValue.Add(new NPOIValue(sheetName, 8, 1, pressureRegulatorInfo.Uncertainty)); ;
                }
                #endregion

                #region 检定结论

                // Tightness and safety-valve settings share column 7 with the high-range items, at
                // rows 2 and 4 above them, and the overall result sits below them at row 17. These
                // are written even when neither range has data.
                lstNpoiValue.Add(new NPOIValue(sheetName, 2, 7, GetCalItemSettingTxt(testData.TestItemOfTightnessCheckWithCode))); //密封性检查
                lstNpoiValue.Add(new NPOIValue(sheetName, 4, 7, GetCalItemSettingTxt(testData.TestItemOfSafetyValveCheckWithCode))); //安全阀检查
                lstNpoiValue.Add(new NPOIValue(sheetName, 17, 7, GetCalItemSettingTxt(testData.TestResultWithCode))); //检定の结论
                // NoPassContent goes to row 2, column 11 unformatted, whatever the test result.
                lstNpoiValue.Add(new NPOIValue(sheetName, 2, 11, testData.NoPassContent)); //不合格内容

                #endregion
            }

            return lstNpoiValue;
        }

        /// <summary>
        /// 获取“检定表达式”信息集合
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Builds the expression sheet for each range: one row per measured point, placed by
            // cycle, followed by one summary row per set point.
            var lstNpoiValue = new List<NPOIValue>();
            // As with the test-item sheet, the argument rather than the TestData property is cast,
            // and a mismatch returns an empty list.
            var testData = testDataBase as JJF1328_2011_TestData;
            if (testData != null)
            {
                #region 高量程 表达式
                //新数字系统使用
                if (testData.HighTestData != null)
                {
                    // The point loop and the summary loop are checked separately, so a range can
                    // write summaries without points or points without summaries.
                    if (testData.HighTestData.PressureData != null && testData.HighTestData.PressureData.Count > 0)
                    {
                        for (int i = 0; i < testData.HighTestData.PressureData.Count; i++)
                        {
                            // Null points are skipped, but the row comes from the index i, so
                            // unlike the raw record a skipped point leaves its row empty.
                            var roundTripRegulatorSetPointData = testData.HighTestData.PressureData[i];
                            if (roundTripRegulatorSetPointData == null)
                            {
                                continue;
                            }
                            // PressureData is read as set points, each repeated Cycles times in a
                            // row: i / Cycles picks the set point, i % Cycles picks the cycle, and
                            // each cycle has its own 35-row block. With Cycles 3, i = 4 is set
                            // point 1 of cycle 1, giving row = 24 + 1 + 1 * 35 = 60.
                            int row = HIGHFIRSTLINE + (i / testData.Profile.Cycles) + ((i % testData.Profile.Cycles) * INTERVALSROWNUMBER);
                            // A point whose own CycleNumber exceeds 3 is moved 175 rows lower,
                            // which is five 35-row blocks; for example, row 24 becomes 199. The
                            // test uses the point's CycleNumber, not the index.
                            if (roundTripRegulatorSetPointData?.CycleNumber > 3)
                            {
                                row += (INTERVALSROWNUMBER * 5);
                            }
                            // Columns 1 to 22 of the row take the point's values, leaving columns
                            // 10, 13 and 15 unwritten. Sequence number comes from the point itself
                            // here, while the raw record took it from CalibrationPoint.
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 1, roundTripRegulatorSetPointData.SequenceNumber));
                            // The certificate uses BindingSetPoint, while the raw record writes
                            // SetPoint.
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 2, roundTripRegulatorSetPointData.CalibrationPoint.BindingSetPoint));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 3, roundTripRegulatorSetPointData.AscRefValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 4, roundTripRegulatorSetPointData.DescRefValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 5, roundTripRegulatorSetPointData.AscNotTappedValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 6, roundTripRegulatorSetPointData.DescNotTappedValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 7, roundTripRegulatorSetPointData.AscTappedValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 8, roundTripRegulatorSetPointData.DescTappedValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 9, roundTripRegulatorSetPointData.AscTappedChangeValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 11, roundTripRegulatorSetPointData.DescTappedChangeValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 12, roundTripRegulatorSetPointData.ToleranceOfReadingString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 14, roundTripRegulatorSetPointData.ReadingErrorString));
                            // Column 16 receives ToleranceOfHysteresisError as is, while the
                            // neighbouring columns use the preformatted String properties.
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 16, roundTripRegulatorSetPointData.ToleranceOfHysteresisError));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 17, roundTripRegulatorSetPointData.HysteresisErrorString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 18, roundTripRegulatorSetPointData.AscNotTappedCorrectionValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 19, roundTripRegulatorSetPointData.DescNotTappedCorrectionValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 20, roundTripRegulatorSetPointData.AscTappedCorrectionValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 21, roundTripRegulatorSetPointData.DescTappedCorrectionValueString));
                            // Column 22 closes the row with the altitude correction string, after
                            // the four correction columns 18 to 21.
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 22, roundTripRegulatorSetPointData.AltitudeCorrectionString));

                        }
                    }
                    // Summary rows start at row 233 and advance only for non-null SetPointResult
                    // entries, so nulls leave no gap here, unlike the point rows above.
                    if (testData.HighTestData.SetPointResult != null && testData.HighTestData.SetPointResult.Count > 0)
                    {
                        int row = HIGHFINALRESULTROWNUMBER;
                        foreach (var spFinalResult in testData.HighTestData.SetPointResult)
                        {
                            // A null result is skipped before row++, so the next result takes the
                            // same row.
                            if (spFinalResult == null)
                            {
                                continue;
                            }
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 1, spFinalResult.SequenceNumber));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 2, spFinalResult.CalibrationPoint.BindingSetPoint));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 3, spFinalResult.MaxReadingErrorString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 4, spFinalResult.MaxHysteresisErrorString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 5, spFinalResult.MaxTappingErrorString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 6, spFinalResult.AscAverageValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 7, spFinalResult.DescAverageValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 8, spFinalResult.AverageValueOfAscDescAverageString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 9, spFinalResult.AscDescAverageDiffValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 10, spFinalResult.UUTValueAtMaxErrorString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 11, spFinalResult.AscUUTValueAtMaxErrorString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 12, spFinalResult.DescUUTValueAtMaxErrorString));
                            // The uncertainty columns are filled only when an uncertainty value
                            // exists. Otherwise columns 14 to 17 of that row stay unwritten while
                            // columns 1 to 12 are still filled.
                            if (spFinalResult.Uncertainty?.Uncertainty != null)
                            {
                                // Column 14 receives the value divided by K; for example, 0.02
                                // with K 2 gives 0.01. K itself and the undivided value follow in
                                // columns 15 and 16.
                                lstNpoiValue.Add(new NPOIValue(sheetName, row, 14, spFinalResult.Uncertainty.Uncertainty.Value / spFinalResult.Uncertainty.K));
                                lstNpoiValue.Add(new NPOIValue(sheetName, row, 15, spFinalResult.Uncertainty.K));
                                lstNpoiValue.Add(new NPOIValue(sheetName, row, 16, spFinalResult.Uncertainty.Uncertainty.Value));
                                lstNpoiValue.Add(new NPOIValue(sheetName, row, 17, spFinalResult.Uncertainty.EUncertaintyString));
                            }
                            // Advances only after a result has been written, so summary rows stay
                            // contiguous.
                            row++;
                        }
                    }
                }

                #endregion

                #region 低量程 表达式
                //新数字系统使用
                if (testData.LowTestData != null && testData.IsIgnoreLowPressureGauge == false)
                {
                    // Runs only when the low gauge is not ignored, because of the enclosing check.
                    if (testData.LowTestData.PressureData != null && testData.LowTestData.PressureData.Count > 0)
                    {
                        for (int i = 0; i < testData.LowTestData.PressureData.Count; i++)
                        {
                            var roundTripRegulatorSetPointData = testData.LowTestData.PressureData[i];
                            if (roundTripRegulatorSetPointData == null)
                            {
                                continue;
                            }
                            // Uses the same placement formula, starting from row 128. With Cycles
                            // 3, the cycle blocks begin at rows 128, 163 and 198, and set point 2
                            // of cycle 0 lands on row 130.
                            int row = LOWFIRSTLINE + (i / testData.Profile.Cycles) + ((i % testData.Profile.Cycles) * INTERVALSROWNUMBER);
                            // For the low range the extra shift for cycles above 3 is 5 * 35 = 175
                            // rows, the same as the high range.
                            if (roundTripRegulatorSetPointData?.CycleNumber > 3)
                            {
                                // The shift is fixed by the template layout and does not depend
                                // on the cycle count.
                                row += (INTERVALSROWNUMBER * 5);
                            }
                            // Writes the same 19 columns as the high-range point row, with the
                            // same gaps at columns 10, 13 and 15.
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 1, roundTripRegulatorSetPointData.SequenceNumber));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 2, roundTripRegulatorSetPointData.CalibrationPoint.BindingSetPoint));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 3, roundTripRegulatorSetPointData.AscRefValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 4, roundTripRegulatorSetPointData.DescRefValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 5, roundTripRegulatorSetPointData.AscNotTappedValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 6, roundTripRegulatorSetPointData.DescNotTappedValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 7, roundTripRegulatorSetPointData.AscTappedValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 8, roundTripRegulatorSetPointData.DescTappedValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 9, roundTripRegulatorSetPointData.AscTappedChangeValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 11, roundTripRegulatorSetPointData.DescTappedChangeValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 12, roundTripRegulatorSetPointData.ToleranceOfReadingString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 14, roundTripRegulatorSetPointData.ReadingErrorString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 16, roundTripRegulatorSetPointData.ToleranceOfHysteresisError));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 17, roundTripRegulatorSetPointData.HysteresisErrorString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 18, roundTripRegulatorSetPointData.AscNotTappedCorrectionValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 19, roundTripRegulatorSetPointData.DescNotTappedCorrectionValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 20, roundTripRegulatorSetPointData.AscTappedCorrectionValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 21, roundTripRegulatorSetPointData.DescTappedCorrectionValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 22, roundTripRegulatorSetPointData.AltitudeCorrectionString));

                        }
                    }
                    // Low summary rows start at 268, which is 128 + 4 * 35, just past four
                    // low-range cycle blocks.
                    if (testData.LowTestData.SetPointResult != null && testData.LowTestData.SetPointResult.Count > 0 && testData.IsIgnoreLowPressureGauge == false)
                    {
                        int row = LOWFINALRESULTROWNUMBER;
                        foreach (var spFinalResult in testData.LowTestData.SetPointResult)
                        {
                            // Null results are skipped without advancing the row, as in the
                            // high-range summary.
                            if (spFinalResult == null)
                            {
                                continue;
                            }
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 1, spFinalResult.SequenceNumber));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 2, spFinalResult.CalibrationPoint.BindingSetPoint));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 3, spFinalResult.MaxReadingErrorString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 4, spFinalResult.MaxHysteresisErrorString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 5, spFinalResult.MaxTappingErrorString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 6, spFinalResult.AscAverageValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 7, spFinalResult.DescAverageValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 8, spFinalResult.AverageValueOfAscDescAverageString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 9, spFinalResult.AscDescAverageDiffValueString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 10, spFinalResult.UUTValueAtMaxErrorString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 11, spFinalResult.AscUUTValueAtMaxErrorString));
                            lstNpoiValue.Add(new NPOIValue(sheetName, row, 12, spFinalResult.DescUUTValueAtMaxErrorString));
                            if (spFinalResult.Uncertainty?.Uncertainty != null)
                            {
                                // Same split as the high range: the value divided by K, then K,
                                // then the undivided value, then the EUncertaintyString text.
                                lstNpoiValue.Add(new NPOIValue(sheetName, row, 14, spFinalResult.Uncertainty.Uncertainty.Value / spFinalResult.Uncertainty.K));
                                lstNpoiValue.Add(new NPOIValue(sheetName, row, 15, spFinalResult.Uncertainty.K));
                                lstNpoiValue.Add(new NPOIValue(sheetName, row, 16, spFinalResult.Uncertainty.Uncertainty.Value));
                                lstNpoiValue.Add(new NPOIValue(sheetName, row, 17, spFinalResult.Uncertainty.EUncertaintyString));
                            }
                            // One row per non-null low-range result, counted from 268.
                            row++;
                        }
                    }

                }
                #endregion
            }

            // Returns an empty list when the test data is not JJF1328_2011_TestData.
            return lstNpoiValue;
        }

        /// <summary>
        /// 获取“校准信息”信息集合
        /// </summary>
        /// <remarks>
        /// 获取S2020 校准后数据 校准结论
        /// </remarks>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_CalibrationBaseInfo()
        {
            // Keeps the base cells and adds one conclusion cell.
            var lstNpoiValue = base.GetInfo_CalibrationInfo_CalibrationBaseInfo();
            // The conclusion text first comes from the item setting for CertResult under the
            // "Conclusion" key. The fallback below is built only when that returns null or empty.
            string conclusionText = GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", false);
            if (string.IsNullOrEmpty(conclusionText))
            {
                // The fallback joins the localized qualified text, the marker held in
                // jumpCharater, and the localized level text, with no separators. UnPass uses the
                // unqualified text instead.
                if (Certificate.CertResult == CalibrationRecordTestItemStatus.Pass)
                {
                    string text1 = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S");
                    // The marker is inserted literally between the two texts; the same literal is
                    // used in both branches.
                    string jumpCharater = "#BD18#";
                    string text2 = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL");
                    conclusionText = string.Format("{0}{1}{2}", text1, jumpCharater, text2);
                }
                else if (Certificate.CertResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    string text1 = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S");
                    string jumpCharater = "#BD18#";
                    string text2 = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL");
                    conclusionText = string.Format("{0}{1}{2}", text1, jumpCharater, text2);
                }
            }

            // For a CertResult other than Pass or UnPass, the null or empty text from the lookup
            // is still written to row 28, column 6.
            lstNpoiValue.Add(new NPOIValue(InfoSheetName, 28, 6, conclusionText));
            return lstNpoiValue;
        }



        #endregion
    }
}
