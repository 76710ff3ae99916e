/*
 * Turns a calibration record for a pressure regulator with one or two gauges (high and low) and
 * one or two flowmeters into lists of NPOIValue cells, each naming a sheet, a row, a column and a
 * value, which the PressureExportDataBase export path writes into a spreadsheet template. Device
 * details and the result summary go to InfoSheetName, while test item summaries and raw and final
 * data go to whatever sheet name the caller passes in. Low gauge parts are written only when the
 * low gauge is not ignored, and second flowmeter parts only when the second flowmeter is included.
 * Raw data rows come from fixed base rows plus an offset built from the item's index and the
 * profile's cycle count. For record export of this device type under the JJG standard, the
 * template sheet lists pick one of four custom record sheets by gauge count, flowmeter count and
 * as-found/as-left mode, and mark the others of those four for deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Business.ExportData;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.SetPointData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Holds no instance state of its own: every override reads CalRecord, TestData, Certificate or
    /// its arguments and builds a fresh list, so the order in which the base class calls them does
    /// not matter, except that GetInfo_CalibrationResultInfo also fills empty result messages on
    /// the shared test data.
    /// </summary>
    public class JJG1328_2011_LL_ExportData : PressureExportDataBase
    {
        /// <summary>
        /// The four custom record sheet names, used by GetDeletingTemplateSheetNames to decide
        /// which of them to drop. The const fields it refers to are compile-time constants, so
        /// using them before their declaration is fine.
        /// </summary>
        private static readonly string[] CustomRecordSheetNames = new string[]
        {
            SHEETNAME_SELVENO_RECORD_SINGLE_GAUGE_SINGLE_FLOWMETER,
            SHEETNAME_SELVENO_RECORD_AFAL_SINGLE_GAUGE_SINGLE_FLOWMETER,
            SHEETNAME_SELVENO_RECORD_DOUBLE_GAUGE_SINGLE_FLOWMETER,
            SHEETNAME_SELVENO_RECORD_AFAL_DOUBLE_GAUGE_SINGLE_FLOWMETER
        };

        /// <summary>
        /// First template row of the high gauge raw data block. The low gauge block starts at
        /// LOWFIRSTLINE.
        /// </summary>
        private const int HIGHFIRSTLINE = 24;
        private const int LOWFIRSTLINE = 128;
        /// <summary>
        /// Row distance between the blocks for successive cycles in the gauge raw data; one cycle
        /// block holds one row per set point.
        /// </summary>
        private const int INTERVALSROWNUMBER = 35;
        /// <summary>
        /// Same role as INTERVALSROWNUMBER but for flowmeter 1 raw data, whose cycle blocks sit 15
        /// rows apart.
        /// </summary>
        private const int FLOWMETERINTERVALSROWNUMBER = 15;

        /// <summary>
        /// First rows of the per set point final result tables for the high and low gauge; later
        /// items move down one row each.
        /// </summary>
        private const int HIGHFINALRESULTROWNUMBER = 233;
        private const int LOWFINALRESULTROWNUMBER = 268;

        /// <summary>
        /// Names of the template sheets selected by GetRemainingTemplateSheetNames; the AFAL
        /// variants are used for as-found and as-left records.
        /// </summary>
        private const string SHEETNAME_SELVENO_RECORD_SINGLE_GAUGE_SINGLE_FLOWMETER = "记录(单表单流量计)";
        private const string SHEETNAME_SELVENO_RECORD_AFAL_SINGLE_GAUGE_SINGLE_FLOWMETER = "记录AFAL(单表单流量计)";
        private const string SHEETNAME_SELVENO_RECORD_DOUBLE_GAUGE_SINGLE_FLOWMETER = "记录(双表单流量计)";
        private const string SHEETNAME_SELVENO_RECORD_AFAL_DOUBLE_GAUGE_SINGLE_FLOWMETER = "记录AFAL(双表单流量计)";

        /// <summary>
        /// Writes the device details into column 3 of InfoSheetName: high gauge fields in rows 3 to
        /// 22, low gauge fields in rows 24 to 39 when the low gauge is not ignored, flowmeter 1 in
        /// rows 41 to 50 and flowmeter 2 in rows 53 to 62. If the UUT info is not a
        /// PressureRegulatorWithFlowmeterInfo, the list comes back empty.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> ret = new List<NPOIValue>();

            // The cast gives null for any other UUT info type, and then every block below is
            // skipped.
            PressureRegulatorWithFlowmeterInfo uutInfo = CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            if (uutInfo != null)
            {
                ret.Add(new NPOIValue(InfoSheetName, 3, 3, uutInfo.ServiceCondition));
                ret.Add(new NPOIValue(InfoSheetName, 5, 3, uutInfo.SensorType));
                ret.Add(new NPOIValue(InfoSheetName, 7, 3, uutInfo.InnerModule1SN));
                // ExtendInfo and the gauge info objects are read with null-conditional access, so
                // a missing one writes a null value to the cell instead of skipping it.
                ret.Add(new NPOIValue(InfoSheetName, 8, 3, uutInfo.ExtendInfo?.HighGaugeInfo?.Model));
                ret.Add(new NPOIValue(InfoSheetName, 9, 3, uutInfo.Range));
                ret.Add(new NPOIValue(InfoSheetName, 10, 3, uutInfo.ExtendInfo?.HighGaugeInfo?.Manufacturer));
                // Lower and upper range limits go to rows 11 and 13 and the unit to row 15. The
                // Range object itself is also written to row 9.
                ret.Add(new NPOIValue(InfoSheetName, 11, 3, uutInfo.Range.Down.P));
                ret.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.Range.Up.P));
                ret.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfo.Range.Unit));
                ret.Add(new NPOIValue(InfoSheetName, 16, 3, uutInfo.ExtendInfo?.HighGaugeInfo?.RatedPressure));
                ret.Add(new NPOIValue(InfoSheetName, 17, 3, uutInfo.Accuracy));
                // ct starts as the boxed FSPercent, or null when there is no accuracy. Only a
                // verification-level accuracy with a whole-number percentage is swapped for text
                // with one decimal place.
                object ct = uutInfo.Accuracy?.FSPercent;
                if(uutInfo.Accuracy != null && uutInfo.Accuracy.Type == AccuracyType.VerificationLevel)
                {
                    // NaN is excluded first, because NaN % 1 is NaN and the comparison would be
                    // false anyway. This keeps the NaN case out of the formatting branch
                    // explicitly.
                    if (!double.IsNaN(uutInfo.Accuracy.FSPercent))
                    {
                        // A remainder of zero under modulo 1 means the percentage has no
                        // fractional part. For example, 1 becomes the string "1.0", while 1.5
                        // fails this test and stays the number 1.5.
                        bool i = uutInfo.Accuracy.FSPercent % 1 == 0;
                        if (i)
                        {
                            ct = uutInfo.Accuracy.FSPercent.ToString("f1");
                        }
                    }
                }
                // Row 17 gets the accuracy object and row 18 gets the plain percentage or its
                // one-decimal text as chosen above.
                ret.Add(new NPOIValue(InfoSheetName, 18, 3 ,ct));
                ret.Add(new NPOIValue(InfoSheetName, 19,3, uutInfo.Resolution));
                ret.Add(new NPOIValue(InfoSheetName,21,3, uutInfo.StopPin));
                ret.Add(new NPOIValue(InfoSheetName,22,3, uutInfo.Uncertainty1));

                // Single-gauge devices leave rows 24 to 39 as the template has them.
                if (!uutInfo.IgnoreLowPressureGauge())
                {
                    ret.Add(new NPOIValue(InfoSheetName, 24, 3, uutInfo.InnerModule2SN));
                    ret.Add(new NPOIValue(InfoSheetName, 25, 3, uutInfo.ExtendInfo?.LowGaugeInfo?.Model));
                    ret.Add(new NPOIValue(InfoSheetName, 26, 3, uutInfo.Range2));
                    ret.Add(new NPOIValue(InfoSheetName, 27, 3, uutInfo.ExtendInfo?.LowGaugeInfo?.Manufacturer));
                    ret.Add(new NPOIValue(InfoSheetName, 28, 3, uutInfo.Range2.Down.P));
                    ret.Add(new NPOIValue(InfoSheetName, 30, 3, uutInfo.Range2.Up.P));
                    ret.Add(new NPOIValue(InfoSheetName, 32, 3, uutInfo.Range2.Unit));
                    ret.Add(new NPOIValue(InfoSheetName, 33, 3, uutInfo.ExtendInfo?.LowGaugeInfo?.RatedPressure));
                    ret.Add(new NPOIValue(InfoSheetName, 34, 3, uutInfo.Accuracy2));
                    // Same whole-number formatting as for the high gauge, applied to Accuracy2 and
                    // written to row 35.
                    object c2 = uutInfo.Accuracy2?.FSPercent;
                    if (uutInfo.Accuracy2 != null && uutInfo.Accuracy2.Type == AccuracyType.VerificationLevel)
                    {
                        if (!double.IsNaN(uutInfo.Accuracy2.FSPercent))
                        {
                            bool i = uutInfo.Accuracy2.FSPercent % 1 == 0;
                            if (i)
                            {
                                c2 = uutInfo.Accuracy2.FSPercent.ToString("f1");
                            }
                        }
                    }
                    ret.Add(new NPOIValue(InfoSheetName, 35, 3, c2));
                    ret.Add(new NPOIValue(InfoSheetName, 36, 3, uutInfo.Resolution2));
                    ret.Add(new NPOIValue(InfoSheetName, 38, 3, uutInfo.StopPin2));
                    ret.Add(new NPOIValue(InfoSheetName, 39, 3, uutInfo.Uncertainty2));
                }

                // Flowmeter 1 is written whenever its info exists. Unlike flowmeter 2, no include
                // flag is checked.
                if (uutInfo.ExtendInfo?.Flowmeter1Info != null)
                {
                    ret.Add(new NPOIValue(InfoSheetName, 41, 3, uutInfo.ExtendInfo.Flowmeter1Info.SN));
                    ret.Add(new NPOIValue(InfoSheetName, 42, 3, uutInfo.ExtendInfo.Flowmeter1Info.Model));
                    // The range goes in as one string from GetRangeString. The input signal limits
                    // go to rows 45 and 47 and the unit's display text to row 49.
                    ret.Add(new NPOIValue(InfoSheetName, 43, 3, uutInfo.ExtendInfo.Flowmeter1Info.GetRangeString()));
                    ret.Add(new NPOIValue(InfoSheetName, 44, 3, uutInfo.ExtendInfo.Flowmeter1Info.Manufacturer));
                    ret.Add(new NPOIValue(InfoSheetName, 45, 3, uutInfo.ExtendInfo.Flowmeter1Info.InputSignalL));
                    ret.Add(new NPOIValue(InfoSheetName, 47, 3, uutInfo.ExtendInfo.Flowmeter1Info.InputSignalU));
                    ret.Add(new NPOIValue(InfoSheetName, 49, 3, uutInfo.ExtendInfo.Flowmeter1Info.InputSignalUnitObject.Display));
                    ret.Add(new NPOIValue(InfoSheetName, 50, 3, uutInfo.ExtendInfo.Flowmeter1Info.ToleranceLevelSelectedItem));
                }

                // Flowmeter 2 needs both the include flag and its info object. The flag reads as
                // false when ExtendInfo is null.
                if ((uutInfo.ExtendInfo?.IsIncludeFlowmeter2 ?? false) && uutInfo.ExtendInfo?.Flowmeter2Info != null)
                {
                    ret.Add(new NPOIValue(InfoSheetName, 53, 3, uutInfo.ExtendInfo.Flowmeter2Info.SN));
                    ret.Add(new NPOIValue(InfoSheetName, 54, 3, uutInfo.ExtendInfo.Flowmeter2Info.Model));
                    ret.Add(new NPOIValue(InfoSheetName, 55, 3, uutInfo.ExtendInfo.Flowmeter2Info.GetRangeString()));
                    ret.Add(new NPOIValue(InfoSheetName, 56, 3, uutInfo.ExtendInfo.Flowmeter2Info.Manufacturer));
                    ret.Add(new NPOIValue(InfoSheetName, 57, 3, uutInfo.ExtendInfo.Flowmeter2Info.InputSignalL));
                    ret.Add(new NPOIValue(InfoSheetName, 59, 3, uutInfo.ExtendInfo.Flowmeter2Info.InputSignalU));
                    ret.Add(new NPOIValue(InfoSheetName, 61, 3, uutInfo.ExtendInfo.Flowmeter2Info.InputSignalUnitObject.Display));
                    ret.Add(new NPOIValue(InfoSheetName, 62, 3, uutInfo.ExtendInfo.Flowmeter2Info.ToleranceLevelSelectedItem));
                }
            }

            return ret;
        }

        /// <summary>
        /// Extends the base result cells with this device's test item settings and notes in columns
        /// 20 and 21 of InfoSheetName. It then lists the set point data side by side from row 3:
        /// high gauge in columns 27 to 32, low gauge in 33 to 38, flowmeter 1 in 39 to 42 and
        /// flowmeter 2 in 43 to 46.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Starts from the base list and only appends to it, so the base cells come first in
            // the returned list.
            List<NPOIValue> ret = base.GetInfo_CalibrationResultInfo();

            // When TestData is some other type, only the base cells are returned.
            JJF1328_2011_WithFlowmeter_TestData testDataJG = TestData as JJF1328_2011_WithFlowmeter_TestData;
            if (testDataJG != null)
            {
                // 如果测试结果描述为空则由结果值填充
                if (testDataJG.HighTestData != null)
                {
                    // Each empty result message is filled from the matching test item's ToString
                    // text. This writes back into the shared test data object, so later readers
                    // see the filled message, while a message that is already set is kept.
                    if (string.IsNullOrEmpty(testDataJG.HighTestData.ReadingErrorResultMessage))
                        testDataJG.HighTestData.ReadingErrorResultMessage = testDataJG.HighTestData.TestItemOfReadingError.ToString();
                    if (string.IsNullOrEmpty(testDataJG.HighTestData.HysteresisErrorResultMessage))
                        testDataJG.HighTestData.HysteresisErrorResultMessage = testDataJG.HighTestData.TestItemOfHysteresisError.ToString();
                    if (string.IsNullOrEmpty(testDataJG.HighTestData.TappedChangesResultMessage))
                        testDataJG.HighTestData.TappedChangesResultMessage = testDataJG.HighTestData.TestItemOfTappedChanges.ToString();
                }

                // This fill runs whenever LowTestData exists, even when the low gauge is ignored
                // and none of its cells are written.
                if (testDataJG.LowTestData != null)
                {
                    if (string.IsNullOrEmpty(testDataJG.LowTestData.ReadingErrorResultMessage))
                        testDataJG.LowTestData.ReadingErrorResultMessage = testDataJG.LowTestData.TestItemOfReadingError.ToString();
                    if (string.IsNullOrEmpty(testDataJG.LowTestData.HysteresisErrorResultMessage))
                        testDataJG.LowTestData.HysteresisErrorResultMessage = testDataJG.LowTestData.TestItemOfHysteresisError.ToString();
                    if (string.IsNullOrEmpty(testDataJG.LowTestData.TappedChangesResultMessage))
                        testDataJG.LowTestData.TappedChangesResultMessage = testDataJG.LowTestData.TestItemOfTappedChanges.ToString();
                }

                // The sealing and safety valve settings go to rows 7 and 9 of column 20, and their
                // notes to the same rows of column 21. They are written whether or not any gauge
                // or flowmeter data exists.
                ret.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(testDataJG.CommonTestItemOfSealingWithCode)));
                ret.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(testDataJG.CommonTestItemOfSafetyValveWithCode)));

                ret.Add(new NPOIValue(InfoSheetName, 7, 21, testDataJG.CommonTestItemOfSealingWithCode.Note));
                ret.Add(new NPOIValue(InfoSheetName, 9, 21, testDataJG.CommonTestItemOfSafetyValveWithCode.Note));

                if (testDataJG.HighTestData != null)
                {
                    // High gauge items take rows 12 to 16 in column 20: zero, reading error,
                    // hysteresis, tapped changes and indicator smoothness, in that order.
                    ret.Add(new NPOIValue(InfoSheetName, 12, 20, GetCalItemSettingTxt(testDataJG.HighTestData.TestItemOfIsPassZeroErrorWithCode)));
                    ret.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(testDataJG.HighTestData.TestItemOfReadingErrorWithCode)));
                    ret.Add(new NPOIValue(InfoSheetName, 14, 20, GetCalItemSettingTxt(testDataJG.HighTestData.TestItemOfHysteresisErrorWithCode)));
                    ret.Add(new NPOIValue(InfoSheetName, 15, 20, GetCalItemSettingTxt(testDataJG.HighTestData.TestItemOfTappedChangesWithCode)));
                    ret.Add(new NPOIValue(InfoSheetName, 16, 20, GetCalItemSettingTxt(testDataJG.HighTestData.TestItemOfIndicatorSmothnessWithCode)));

                    // Only the zero and smoothness items get a note cell. The reading, hysteresis
                    // and tapped items have none in this sheet.
                    ret.Add(new NPOIValue(InfoSheetName, 12, 21, testDataJG.HighTestData.TestItemOfIsPassZeroErrorWithCode.Note));
                    ret.Add(new NPOIValue(InfoSheetName, 16, 21, testDataJG.HighTestData.TestItemOfIndicatorSmothnessWithCode.Note));
                }

                // Low gauge items use rows 21 to 25, in the same order and with the same two note
                // cells as the high gauge.
                if (testDataJG.LowTestData != null && !testDataJG.IsIgnoreLowPressureGauge)
                {
                    ret.Add(new NPOIValue(InfoSheetName, 21, 20, GetCalItemSettingTxt(testDataJG.LowTestData.TestItemOfIsPassZeroErrorWithCode)));
                    ret.Add(new NPOIValue(InfoSheetName, 22, 20, GetCalItemSettingTxt(testDataJG.LowTestData.TestItemOfReadingErrorWithCode)));
                    ret.Add(new NPOIValue(InfoSheetName, 23, 20, GetCalItemSettingTxt(testDataJG.LowTestData.TestItemOfHysteresisErrorWithCode)));
                    ret.Add(new NPOIValue(InfoSheetName, 24, 20, GetCalItemSettingTxt(testDataJG.LowTestData.TestItemOfTappedChangesWithCode)));
                    ret.Add(new NPOIValue(InfoSheetName, 25, 20, GetCalItemSettingTxt(testDataJG.LowTestData.TestItemOfIndicatorSmothnessWithCode)));

                    ret.Add(new NPOIValue(InfoSheetName, 21, 21, testDataJG.LowTestData.TestItemOfIsPassZeroErrorWithCode.Note));
                    ret.Add(new NPOIValue(InfoSheetName, 25, 21, testDataJG.LowTestData.TestItemOfIndicatorSmothnessWithCode.Note));
                }

                if (testDataJG.Flowmeter1TestData != null)
                {
                    // Flowmeter 1 has only reading and hysteresis items, in rows 29 and 30. Both
                    // of them get notes in column 21.
                    ret.Add(new NPOIValue(InfoSheetName, 29, 20, GetCalItemSettingTxt(testDataJG.Flowmeter1TestData.TestItemOfReadingErrorWithCode)));
                    ret.Add(new NPOIValue(InfoSheetName, 30, 20, GetCalItemSettingTxt(testDataJG.Flowmeter1TestData.TestItemOfHysteresisErrorWithCode)));

                    ret.Add(new NPOIValue(InfoSheetName, 29, 21, testDataJG.Flowmeter1TestData.TestItemOfReadingErrorWithCode.Note));
                    ret.Add(new NPOIValue(InfoSheetName, 30, 21, testDataJG.Flowmeter1TestData.TestItemOfHysteresisErrorWithCode.Note));
                }

                // Flowmeter 2 uses rows 32 and 33 and needs the include flag as well as its data.
                if (testDataJG.Flowmeter2TestData != null && testDataJG.IsIncludeFlowmeter2)
                {
                    ret.Add(new NPOIValue(InfoSheetName, 32, 20, GetCalItemSettingTxt(testDataJG.Flowmeter2TestData.TestItemOfReadingErrorWithCode)));
                    ret.Add(new NPOIValue(InfoSheetName, 33, 20, GetCalItemSettingTxt(testDataJG.Flowmeter2TestData.TestItemOfHysteresisErrorWithCode)));

                    ret.Add(new NPOIValue(InfoSheetName, 32, 21, testDataJG.Flowmeter2TestData.TestItemOfReadingErrorWithCode.Note));
                    ret.Add(new NPOIValue(InfoSheetName, 33, 21, testDataJG.Flowmeter2TestData.TestItemOfHysteresisErrorWithCode.Note));
                }

                // The overall test result goes to row 34 column 20, and the failure content to row
                // 38 column 19.
                ret.Add(new NPOIValue(InfoSheetName, 34, 20, testDataJG.TestResult));

                ret.Add(new NPOIValue(InfoSheetName, 38, 19, testDataJG.NoPassContent));

                //高板
                int step = 0;
                // As in the blocks above, a record that has no high gauge data skips this
                // block.
                if (testDataJG.HighTestData?.PressureData != null && testDataJG.HighTestData.PressureData.Count > 0)
                {
                    // Each non-null set point takes the next row from row 3 on. A null entry is
                    // skipped without using a row, so three items where the second is null land on
                    // rows 3 and 4.
                    foreach (RoundTripPressureRegulatorWithFlowmeterSetPointData item in testDataJG.HighTestData.PressureData)
                    {
                        if (item == null)
                            continue;

                        // Shows the sequence number, the set point and the ascending and
                        // descending reference and tapped readings. The not-tapped readings are
                        // not listed here.
                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 27, item.CalibrationPoint.SequenceNumber));
                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 28, item.CalibrationPoint.SetPoint));
                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 29, item.AscRefValueString));
                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 30, item.DescRefValueString));
                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 31, item.AscTappedValueString));
                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 32, item.DescTappedValueString));
                        step++;
                    }
                }

                //低板
                step = 0;
                // A missing LowTestData skips this block, as does the ignore flag.
                if (testDataJG.LowTestData?.PressureData != null && testDataJG.LowTestData.PressureData.Count > 0 && !testDataJG.IsIgnoreLowPressureGauge)
                {
                    // Low gauge rows also restart at row 3, in columns 33 to 38, so they line up
                    // beside the high gauge rows rather than below them.
                    foreach (RoundTripPressureRegulatorWithFlowmeterSetPointData item in testDataJG.LowTestData.PressureData)
                    {
                        if (item == null)
                            continue;

                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 33, item.CalibrationPoint.SequenceNumber));
                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 34, item.CalibrationPoint.SetPoint));
                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 35, item.AscRefValueString));
                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 36, item.DescRefValueString));
                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 37, item.AscTappedValueString));
                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 38, item.DescTappedValueString));
                        step++;
                    }
                }

                //流量计1
                step = 0;
                // Flowmeter rows carry only the sequence number, the set point and the tapped
                // readings, with no reference values, so each flowmeter takes four columns.
                if (testDataJG.Flowmeter1TestData?.FlowData != null && testDataJG.Flowmeter1TestData.FlowData.Count > 0)
                {
                    foreach (RoundTripPressureRegulatorWithFlowmeterSetPointData item in testDataJG.Flowmeter1TestData.FlowData)
                    {
                        if (item == null)
                            continue;

                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 39, item.CalibrationPoint.SequenceNumber));
                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 40, item.CalibrationPoint.SetPoint));
                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 41, item.AscTappedValueString));
                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 42, item.DescTappedValueString));
                        step++;
                    }
                }

                //流量计2
                step = 0;
                // Flowmeter 2 fills columns 43 to 46 from row 3. It needs the include flag as well
                // as its data.
                if (testDataJG.Flowmeter2TestData?.FlowData != null && testDataJG.Flowmeter2TestData.FlowData.Count > 0 && testDataJG.IsIncludeFlowmeter2)
                {
                    foreach (RoundTripPressureRegulatorWithFlowmeterSetPointData item in testDataJG.Flowmeter2TestData.FlowData)
                    {
                        if (item == null)
                            continue;

                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 43, item.CalibrationPoint.SequenceNumber));
                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 44, item.CalibrationPoint.SetPoint));
                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 45, item.AscTappedValueString));
                        ret.Add(new NPOIValue(InfoSheetName, 3 + step, 46, item.DescTappedValueString));
                        step++;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds the test item summary for the given sheet. Tolerances and maximum errors go to
        /// columns 1, 3, 5, 7 and 10, by device part, and settings texts to columns 12 to 19.
        /// Returns an empty list when the test data is not JJF1328_2011_WithFlowmeter_TestData.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> ret = new List<NPOIValue>();

            JJF1328_2011_WithFlowmeter_TestData testDataJG = testDataBase as JJF1328_2011_WithFlowmeter_TestData;
            if (testDataJG != null)
            {
                if (testDataJG.HighTestData != null)
                {
                    //高板
                    ret.Add(new NPOIValue(sheetName, 2, 1, testDataJG.HighTestData.ToleranceOfReading));
                    // For the high gauge, row 2 holds the tolerance, row 3 the maximum error and a
                    // later row the percentage form. Reading error uses row 10, while hysteresis
                    // and tapped changes use row 8.
                    ret.Add(new NPOIValue(sheetName, 3, 1, testDataJG.HighTestData.MaxReadingErrorStr));
                    ret.Add(new NPOIValue(sheetName, 10, 1, testDataJG.HighTestData.MaxReadingErrorPercentStr));
                    ret.Add(new NPOIValue(sheetName, 2, 3, testDataJG.HighTestData.ToleranceOfHysteresisError));
                    ret.Add(new NPOIValue(sheetName, 3, 3, testDataJG.HighTestData.MaxHysteresisErrorStr));
                    ret.Add(new NPOIValue(sheetName, 8, 3, testDataJG.HighTestData.MaxHysteresisErrorPercentStr));
                    ret.Add(new NPOIValue(sheetName, 2, 5, testDataJG.HighTestData.ToleranceOfTappedChanges));
                    ret.Add(new NPOIValue(sheetName, 3, 5, testDataJG.HighTestData.MaxTappedChangesStr));
                    ret.Add(new NPOIValue(sheetName, 8, 5, testDataJG.HighTestData.MaxTappedChangesPercentStr));

                    // Settings texts run down column 12 for the high gauge, in rows 6 to 14 in
                    // steps of two, in the same item order as on the info sheet.
                    ret.Add(new NPOIValue(sheetName, 6, 12, GetCalItemSettingTxt(testDataJG.HighTestData.TestItemOfIsPassZeroErrorWithCode)));
                    ret.Add(new NPOIValue(sheetName, 8, 12, GetCalItemSettingTxt(testDataJG.HighTestData.TestItemOfReadingErrorWithCode)));
                    ret.Add(new NPOIValue(sheetName, 10, 12, GetCalItemSettingTxt(testDataJG.HighTestData.TestItemOfHysteresisErrorWithCode)));
                    ret.Add(new NPOIValue(sheetName, 12, 12, GetCalItemSettingTxt(testDataJG.HighTestData.TestItemOfTappedChangesWithCode)));
                    ret.Add(new NPOIValue(sheetName, 14, 12, GetCalItemSettingTxt(testDataJG.HighTestData.TestItemOfIndicatorSmothnessWithCode)));
                }

                // The low gauge mirrors the high gauge layout three rows lower: tolerances in row
                // 5, maximum errors in row 6 and percentages in rows 11 and 9. Its settings go to
                // column 15.
                if (testDataJG.LowTestData != null && !testDataJG.IsIgnoreLowPressureGauge)
                {
                    //低板
                    ret.Add(new NPOIValue(sheetName, 5, 1, testDataJG.LowTestData.ToleranceOfReading));
                    ret.Add(new NPOIValue(sheetName, 6, 1, testDataJG.LowTestData.MaxReadingErrorStr));
                    ret.Add(new NPOIValue(sheetName, 11, 1, testDataJG.LowTestData.MaxReadingErrorPercentStr));
                    ret.Add(new NPOIValue(sheetName, 5, 3, testDataJG.LowTestData.ToleranceOfHysteresisError));
                    ret.Add(new NPOIValue(sheetName, 6, 3, testDataJG.LowTestData.MaxHysteresisErrorStr));
                    ret.Add(new NPOIValue(sheetName, 9, 3, testDataJG.LowTestData.MaxHysteresisErrorPercentStr));
                    ret.Add(new NPOIValue(sheetName, 5, 5, testDataJG.LowTestData.ToleranceOfTappedChanges));
                    ret.Add(new NPOIValue(sheetName, 6, 5, testDataJG.LowTestData.MaxTappedChangesStr));
                    ret.Add(new NPOIValue(sheetName, 9, 5, testDataJG.LowTestData.MaxTappedChangesPercentStr));

                    ret.Add(new NPOIValue(sheetName, 6, 15, GetCalItemSettingTxt(testDataJG.LowTestData.TestItemOfIsPassZeroErrorWithCode)));
                    ret.Add(new NPOIValue(sheetName, 8, 15, GetCalItemSettingTxt(testDataJG.LowTestData.TestItemOfReadingErrorWithCode)));
                    ret.Add(new NPOIValue(sheetName, 10, 15, GetCalItemSettingTxt(testDataJG.LowTestData.TestItemOfHysteresisErrorWithCode)));
                    ret.Add(new NPOIValue(sheetName, 12, 15, GetCalItemSettingTxt(testDataJG.LowTestData.TestItemOfTappedChangesWithCode)));
                    ret.Add(new NPOIValue(sheetName, 14, 15, GetCalItemSettingTxt(testDataJG.LowTestData.TestItemOfIndicatorSmothnessWithCode)));
                }

                // The flowmeters use the string forms of their tolerances. Flowmeter 1 fills rows
                // 2, 3 and 10 of columns 7 and 10, and its settings go to column 17.
                if (testDataJG.Flowmeter1TestData != null)
                {
                    //流量计1
                    ret.Add(new NPOIValue(sheetName, 2, 7, testDataJG.Flowmeter1TestData.ToleranceOfReadingStr));
                    ret.Add(new NPOIValue(sheetName, 3, 7, testDataJG.Flowmeter1TestData.MaxReadingErrorStr));
                    ret.Add(new NPOIValue(sheetName, 10, 7, testDataJG.Flowmeter1TestData.MaxReadingErrorPercentStr));
                    ret.Add(new NPOIValue(sheetName, 2, 10, testDataJG.Flowmeter1TestData.ToleranceOfHysteresisErrorStr));
                    ret.Add(new NPOIValue(sheetName, 3, 10, testDataJG.Flowmeter1TestData.MaxHysteresisErrorStr));
                    ret.Add(new NPOIValue(sheetName, 10, 10, testDataJG.Flowmeter1TestData.MaxHysteresisErrorPercentStr));

                    ret.Add(new NPOIValue(sheetName, 6, 17, GetCalItemSettingTxt(testDataJG.Flowmeter1TestData.TestItemOfReadingErrorWithCode)));
                    ret.Add(new NPOIValue(sheetName, 8, 17, GetCalItemSettingTxt(testDataJG.Flowmeter1TestData.TestItemOfHysteresisErrorWithCode)));
                }

                // Flowmeter 2 uses rows 5, 6 and 11 of the same columns, with its settings in
                // column 19. It needs the include flag as well as its data.
                if (testDataJG.Flowmeter2TestData != null && testDataJG.IsIncludeFlowmeter2)
                {
                    //流量计2
                    ret.Add(new NPOIValue(sheetName, 5, 7, testDataJG.Flowmeter2TestData.ToleranceOfReadingStr));
                    ret.Add(new NPOIValue(sheetName, 6, 7, testDataJG.Flowmeter2TestData.MaxReadingErrorStr));
                    ret.Add(new NPOIValue(sheetName, 11, 7, testDataJG.Flowmeter2TestData.MaxReadingErrorPercentStr));
                    ret.Add(new NPOIValue(sheetName, 5, 10, testDataJG.Flowmeter2TestData.ToleranceOfHysteresisErrorStr));
                    ret.Add(new NPOIValue(sheetName, 6, 10, testDataJG.Flowmeter2TestData.MaxHysteresisErrorStr));
                    ret.Add(new NPOIValue(sheetName, 11, 10, testDataJG.Flowmeter2TestData.MaxHysteresisErrorPercentStr));

                    ret.Add(new NPOIValue(sheetName, 6, 19, GetCalItemSettingTxt(testDataJG.Flowmeter2TestData.TestItemOfReadingErrorWithCode)));
                    ret.Add(new NPOIValue(sheetName, 8, 19, GetCalItemSettingTxt(testDataJG.Flowmeter2TestData.TestItemOfHysteresisErrorWithCode)));
                }

                // The UUT info comes from the passed test data, not from CalRecord. Its
                // Uncertainty fills row 8 of column 1, between the high gauge tolerance rows and
                // its percentage row.
                PressureRegulatorWithFlowmeterInfo uutInfo = testDataJG.UUTInfo as PressureRegulatorWithFlowmeterInfo;
                if (uutInfo != null)
                    ret.Add(new NPOIValue(sheetName, 8, 1, uutInfo.Uncertainty));

                // The sealing, safety valve and overall result settings are written whenever the
                // test data has the right type, even without gauge or flowmeter data.
                ret.Add(new NPOIValue(sheetName, 2, 12, GetCalItemSettingTxt(testDataJG.CommonTestItemOfSealingWithCode)));
                ret.Add(new NPOIValue(sheetName, 4, 12, GetCalItemSettingTxt(testDataJG.CommonTestItemOfSafetyValveWithCode)));
                ret.Add(new NPOIValue(sheetName, 17, 12, GetCalItemSettingTxt(testDataJG.TestResultWithCode)));

                // The failure content goes to row 2 of column 21 on this sheet.
                ret.Add(new NPOIValue(sheetName, 2, 21, testDataJG.NoPassContent));
            }

            return ret;
        }

        /// <summary>
        /// Places the raw and final data on the given sheet. Each block is guarded separately, with
        /// the low gauge skipped when it is ignored and flowmeter 2 skipped when not included.
        /// Final result tables start at fixed rows, and raw data rows come from a formula over the
        /// item index and cycle count.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)

        {
            List<NPOIValue> ret = new List<NPOIValue>();

            // A test data object of another type yields an empty list.
            JJF1328_2011_WithFlowmeter_TestData testDataJG = testDataBase as JJF1328_2011_WithFlowmeter_TestData;
            if (testDataJG != null)
            {
                //高板原始数据
                int currentRow;
                if (testDataJG.HighTestData != null)
                {
                    if (testDataJG.HighTestData.PressureData != null && testDataJG.HighTestData.PressureData.Count > 0)
                    {
                        // The loop keeps the index i even for null items, so a null entry leaves
                        // its row empty without shifting the rows of later items.
                        for (int i = 0; i < testDataJG.HighTestData.PressureData.Count; i++)
                        {
                            var item = testDataJG.HighTestData.PressureData[i];
                            if (item == null)
                                continue;

                            // Items are taken as interleaved cycles: i % Cycles picks the cycle
                            // block, 35 rows apart, and i / Cycles picks the set point row within
                            // it. With Cycles = 3, i = 0, 1 and 2 go to rows 24, 59 and 94, and i
                            // = 4 goes to 24 + 1 + 35 = 60. Cycles is used as a divisor, so it
                            // must be at least 1 here.
                            currentRow = HIGHFIRSTLINE + (i / testDataJG.Profile.Cycles) + (i % testDataJG.Profile.Cycles * INTERVALSROWNUMBER);
                            // An item whose CycleNumber is above 3 moves a further 175 rows down.
                            // For every other item the lifted comparison is false and the row is
                            // unchanged.
                            if (item?.CycleNumber > 3)
                                currentRow += 175;

                            ret.Add(new NPOIValue(sheetName, currentRow, 1, item.SequenceNumber));
                            // The raw data rows use the binding set point, whereas the info sheet
                            // lists use SetPoint.
                            ret.Add(new NPOIValue(sheetName, currentRow, 2, item.CalibrationPoint.BindingSetPoint));
                            ret.Add(new NPOIValue(sheetName, currentRow, 3, item.AscRefValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 4, item.DescRefValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 5, item.AscNotTappedValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 6, item.DescNotTappedValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 7, item.AscTappedValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 8, item.DescTappedValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 9, item.AscTappedChangeValueString));
                            // Columns 10, 13 and 15 are not written in these rows, so the
                            // template's content in those cells stays.
                            ret.Add(new NPOIValue(sheetName, currentRow, 11, item.DescTappedChangeValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 12, item.ToleranceOfReadingString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 14, item.ReadingErrorString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 16, item.ToleranceOfHysteresisError));
                            ret.Add(new NPOIValue(sheetName, currentRow, 17, item.HysteresisErrorString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 18, item.AscNotTappedCorrectionValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 19, item.DescNotTappedCorrectionValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 20, item.AscTappedCorrectionValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 21, item.DescTappedCorrectionValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 22, item.AltitudeCorrectionString));
                        }
                    }
                }

                // The final results start at a fixed row and advance only for items that are not
                // null. A missing HighTestData skips them.
                if (testDataJG.HighTestData?.SetPointResult != null && testDataJG.HighTestData.SetPointResult.Count > 0)
                {
                    // Final results start at row 233 and advance one row per non-null item. For
                    // example, three results with the middle one null go to rows 233 and 234.
                    currentRow = HIGHFINALRESULTROWNUMBER;
                    foreach (PressureRegulatorWithFlowmeterSetPointFinalResult item in testDataJG.HighTestData.SetPointResult)
                    {
                        if (item == null)
                            continue;

                        // Fills columns 1 to 12 of the result row: maximum reading, hysteresis and
                        // tapping errors, ascending and descending averages, their mean and
                        // difference, and the UUT values at the maximum error.
                        ret.Add(new NPOIValue(sheetName, currentRow, 1, item.SequenceNumber));
                        ret.Add(new NPOIValue(sheetName, currentRow, 2, item.CalibrationPoint.BindingSetPoint));
                        ret.Add(new NPOIValue(sheetName, currentRow, 3, item.MaxReadingErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 4, item.MaxHysteresisErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 5, item.MaxTappingErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 6, item.AscAverageValueString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 7, item.DescAverageValueString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 8, item.AverageValueOfAscDescAverageString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 9, item.AscDescAverageDiffValueString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 10, item.UUTValueAtMaxErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 11, item.AscUUTValueAtMaxErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 12, item.DescUUTValueAtMaxErrorString));
                        // The uncertainty cells are written only when a value exists; otherwise
                        // columns 14 to 17 of that row are left as they are.
                        if (item.Uncertainty?.Uncertainty != null)
                        {
                            // Column 14 gets the uncertainty value divided by K, column 15 gets K
                            // and column 16 the value itself. For example, 0.02 with K = 2 writes
                            // 0.01, 2 and 0.02.
                            ret.Add(new NPOIValue(sheetName, currentRow, 14, item.Uncertainty.Uncertainty.Value / item.Uncertainty.K));
                            ret.Add(new NPOIValue(sheetName, currentRow, 15, item.Uncertainty.K));
                            ret.Add(new NPOIValue(sheetName, currentRow, 16, item.Uncertainty.Uncertainty.Value));
                            ret.Add(new NPOIValue(sheetName, currentRow, 17, item.Uncertainty.EUncertaintyString));
                        }
                        // The row advances for every non-null item, even when its uncertainty
                        // cells were skipped.
                        currentRow++;
                    }
                }

                // Low gauge raw data uses the same columns as the high gauge, starting at row 128.
                if (testDataJG.LowTestData != null && !testDataJG.IsIgnoreLowPressureGauge)
                {
                    //低板原始数据
                    if (testDataJG.LowTestData.PressureData != null && testDataJG.LowTestData.PressureData.Count > 0)
                    {
                        for (int i = 0; i < testDataJG.LowTestData.PressureData.Count; i++)
                        {
                            var item = testDataJG.LowTestData.PressureData[i];
                            if (item == null)
                                continue;

                            // Same interleaving as the high gauge from row 128. With Cycles = 3, i
                            // = 2 goes to 128 + 0 + 70 = 198.
                            currentRow = LOWFIRSTLINE + (i / testDataJG.Profile.Cycles) + (i % testDataJG.Profile.Cycles * INTERVALSROWNUMBER);
                            // For the low gauge, the extra shift for CycleNumber above 3 is 35 ×
                            // (Cycles − 1). For example, with Cycles = 3 it is 70 rows.
                            if (item?.CycleNumber > 3)
                                currentRow += INTERVALSROWNUMBER * (testDataJG.Profile.Cycles - 1);

                            ret.Add(new NPOIValue(sheetName, currentRow, 1, item.SequenceNumber));
                            ret.Add(new NPOIValue(sheetName, currentRow, 2, item.CalibrationPoint.BindingSetPoint));
                            ret.Add(new NPOIValue(sheetName, currentRow, 3, item.AscRefValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 4, item.DescRefValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 5, item.AscNotTappedValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 6, item.DescNotTappedValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 7, item.AscTappedValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 8, item.DescTappedValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 9, item.AscTappedChangeValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 11, item.DescTappedChangeValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 12, item.ToleranceOfReadingString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 14, item.ReadingErrorString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 16, item.ToleranceOfHysteresisError));
                            ret.Add(new NPOIValue(sheetName, currentRow, 17, item.HysteresisErrorString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 18, item.AscNotTappedCorrectionValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 19, item.DescNotTappedCorrectionValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 20, item.AscTappedCorrectionValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 21, item.DescTappedCorrectionValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 22, item.AltitudeCorrectionString));
                        }
                    }
                }

                // Low gauge final results start at row 268 under the same null and ignore rules as
                // its raw data.
                if (testDataJG.LowTestData?.SetPointResult != null && testDataJG.LowTestData.SetPointResult.Count > 0 && !testDataJG.IsIgnoreLowPressureGauge)
                {
                    currentRow = LOWFINALRESULTROWNUMBER;
                    foreach (PressureRegulatorWithFlowmeterSetPointFinalResult item in testDataJG.LowTestData.SetPointResult)
                    {
                        if (item == null)
                            continue;

                        ret.Add(new NPOIValue(sheetName, currentRow, 1, item.SequenceNumber));
                        ret.Add(new NPOIValue(sheetName, currentRow, 2, item.CalibrationPoint.BindingSetPoint));
                        ret.Add(new NPOIValue(sheetName, currentRow, 3, item.MaxReadingErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 4, item.MaxHysteresisErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 5, item.MaxTappingErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 6, item.AscAverageValueString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 7, item.DescAverageValueString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 8, item.AverageValueOfAscDescAverageString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 9, item.AscDescAverageDiffValueString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 10, item.UUTValueAtMaxErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 11, item.AscUUTValueAtMaxErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 12, item.DescUUTValueAtMaxErrorString));
                        if (item.Uncertainty?.Uncertainty != null)
                        {
                            ret.Add(new NPOIValue(sheetName, currentRow, 14, item.Uncertainty.Uncertainty.Value / item.Uncertainty.K));
                            ret.Add(new NPOIValue(sheetName, currentRow, 15, item.Uncertainty.K));
                            ret.Add(new NPOIValue(sheetName, currentRow, 16, item.Uncertainty.Uncertainty.Value));
                            ret.Add(new NPOIValue(sheetName, currentRow, 17, item.Uncertainty.EUncertaintyString));
                        }
                        currentRow++;
                    }
                }

                if (testDataJG.Flowmeter1TestData != null)
                {
                    //流量计1原始数据
                    if (testDataJG.Flowmeter1TestData.FlowData != null && testDataJG.Flowmeter1TestData.FlowData.Count > 0)
                    {
                        // The flowmeter cycle count comes from the flowmeter profile. If the
                        // profile is another type, 3 is used.
                        var profileJG = testDataJG.Profile as PressureRegulatorWithFlowmeterCalibrationProfile;
                        int CyclesFlowmeter1 = profileJG?.CyclesFlowmeter1 ?? 3;
                        for (int i = 0; i < testDataJG.Flowmeter1TestData.FlowData.Count; i++)
                        {
                            var item = testDataJG.Flowmeter1TestData.FlowData[i];
                            if (item == null)
                                continue;

                            // Flowmeter 1 rows start at 304, with cycle blocks 15 rows apart. With
                            // 3 cycles, i = 0, 1 and 2 go to rows 304, 319 and 334, and i = 5 goes
                            // to 304 + 1 + 30 = 335.
                            currentRow = 304 + (i / CyclesFlowmeter1) + (i % CyclesFlowmeter1 * FLOWMETERINTERVALSROWNUMBER);
                            // Items with CycleNumber above 3 are moved 175 rows further down, as
                            // for the high gauge.
                            if (item?.CycleNumber > 3)
                                currentRow += 175;

                            ret.Add(new NPOIValue(sheetName, currentRow, 1, item.SequenceNumber));
                            ret.Add(new NPOIValue(sheetName, currentRow, 2, item.CalibrationPoint.BindingSetPoint));
                            // Flowmeter rows show the uncorrected reference readings and the
                            // correction factor in columns 3 to 5, then the corrected references
                            // and tapped readings. They have no not-tapped or correction value
                            // columns, and columns 10 and 14 stay unwritten.
                            ret.Add(new NPOIValue(sheetName, currentRow, 3, item.AscNotCorrectRefValue));
                            ret.Add(new NPOIValue(sheetName, currentRow, 4, item.DescNotCorrectRefValue));
                            ret.Add(new NPOIValue(sheetName, currentRow, 5, item.FlowmeterCorrectionFactor));
                            ret.Add(new NPOIValue(sheetName, currentRow, 6, item.AscRefValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 7, item.DescRefValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 8, item.AscTappedValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 9, item.DescTappedValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 11, item.ToleranceOfReadingString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 12, item.ReadingErrorString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 13, item.ToleranceOfHysteresisError));
                            ret.Add(new NPOIValue(sheetName, currentRow, 15, item.HysteresisErrorString));
                        }
                    }
                }

                // Flowmeter 1 final results start at row 396. With no tapping error column, the
                // averages sit one column further left than in the gauge tables, while the
                // uncertainty stays in columns 14 to 17.
                if (testDataJG.Flowmeter1TestData != null && testDataJG.Flowmeter1TestData.SetPointResult != null && testDataJG.Flowmeter1TestData.SetPointResult.Count > 0)
                {
                    currentRow = 396;
                    foreach (PressureRegulatorWithFlowmeterSetPointFinalResult item in testDataJG.Flowmeter1TestData.SetPointResult)
                    {
                        if (item == null)
                            continue;

                        ret.Add(new NPOIValue(sheetName, currentRow, 1, item.SequenceNumber));
                        ret.Add(new NPOIValue(sheetName, currentRow, 2, item.CalibrationPoint.BindingSetPoint));
                        ret.Add(new NPOIValue(sheetName, currentRow, 3, item.MaxReadingErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 4, item.MaxHysteresisErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 5, item.AscAverageValueString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 6, item.DescAverageValueString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 7, item.AverageValueOfAscDescAverageString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 8, item.AscDescAverageDiffValueString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 9, item.UUTValueAtMaxErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 10, item.AscUUTValueAtMaxErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 11, item.DescUUTValueAtMaxErrorString));
                        if (item.Uncertainty?.Uncertainty != null)
                        {
                            ret.Add(new NPOIValue(sheetName, currentRow, 14, item.Uncertainty.Uncertainty.Value / item.Uncertainty.K));
                            ret.Add(new NPOIValue(sheetName, currentRow, 15, item.Uncertainty.K));
                            ret.Add(new NPOIValue(sheetName, currentRow, 16, item.Uncertainty.Uncertainty.Value));
                            ret.Add(new NPOIValue(sheetName, currentRow, 17, item.Uncertainty.EUncertaintyString));
                        }
                        currentRow++;
                    }
                }

                // Flowmeter 2 raw data needs the include flag as well as its data, and starts at
                // row 350.
                if (testDataJG.Flowmeter2TestData != null && testDataJG.IsIncludeFlowmeter2)
                {
                    //流量计2原始数据
                    if (testDataJG.Flowmeter2TestData.FlowData != null && testDataJG.Flowmeter2TestData.FlowData.Count > 0)
                    {
                        var profileJG = testDataJG.Profile as PressureRegulatorWithFlowmeterCalibrationProfile;
                        // Uses the flowmeter 2 cycle count, falling back to 3 when the profile is
                        // another type.
                        int CyclesFlowmeter2 = profileJG?.CyclesFlowmeter2 ?? 3;
                        for (int i = 0; i < testDataJG.Flowmeter2TestData.FlowData.Count; i++)
                        {
                            var item = testDataJG.Flowmeter2TestData.FlowData[i];
                            if (item == null)
                                continue;

                            // With 3 cycles, i = 0, 1 and 2 go to rows 350, 365 and 380.
                            currentRow = 350 + (i / CyclesFlowmeter2) + (i % CyclesFlowmeter2 * FLOWMETERINTERVALSROWNUMBER);
                            // Here the shift for CycleNumber above 3 is 35 × (cycles − 1), for
                            // example 70 rows for 3 cycles.
                            if (item?.CycleNumber > 3)
                                currentRow += INTERVALSROWNUMBER * (CyclesFlowmeter2 - 1);

                            ret.Add(new NPOIValue(sheetName, currentRow, 1, item.SequenceNumber));
                            ret.Add(new NPOIValue(sheetName, currentRow, 2, item.CalibrationPoint.BindingSetPoint));
                            ret.Add(new NPOIValue(sheetName, currentRow, 3, item.AscNotCorrectRefValue));
                            ret.Add(new NPOIValue(sheetName, currentRow, 4, item.DescNotCorrectRefValue));
                            ret.Add(new NPOIValue(sheetName, currentRow, 5, item.FlowmeterCorrectionFactor));
                            ret.Add(new NPOIValue(sheetName, currentRow, 6, item.AscRefValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 7, item.DescRefValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 8, item.AscTappedValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 9, item.DescTappedValueString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 11, item.ToleranceOfReadingString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 12, item.ReadingErrorString));
                            ret.Add(new NPOIValue(sheetName, currentRow, 13, item.ToleranceOfHysteresisError));
                            ret.Add(new NPOIValue(sheetName, currentRow, 15, item.HysteresisErrorString));
                        }
                    }
                }

                // Flowmeter 2 final results start at row 409, with the same layout as flowmeter 1.
                if (testDataJG.Flowmeter2TestData != null && testDataJG.IsIncludeFlowmeter2 && testDataJG.Flowmeter2TestData.SetPointResult != null && testDataJG.Flowmeter2TestData.SetPointResult.Count > 0)
                {
                    currentRow = 409;
                    foreach (PressureRegulatorWithFlowmeterSetPointFinalResult item in testDataJG.Flowmeter2TestData.SetPointResult)
                    {
                        if (item == null)
                            continue;

                        ret.Add(new NPOIValue(sheetName, currentRow, 1, item.SequenceNumber));
                        ret.Add(new NPOIValue(sheetName, currentRow, 2, item.CalibrationPoint.BindingSetPoint));
                        ret.Add(new NPOIValue(sheetName, currentRow, 3, item.MaxReadingErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 4, item.MaxHysteresisErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 5, item.AscAverageValueString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 6, item.DescAverageValueString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 7, item.AverageValueOfAscDescAverageString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 8, item.AscDescAverageDiffValueString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 9, item.UUTValueAtMaxErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 10, item.AscUUTValueAtMaxErrorString));
                        ret.Add(new NPOIValue(sheetName, currentRow, 11, item.DescUUTValueAtMaxErrorString));
                        if (item.Uncertainty?.Uncertainty != null)
                        {
                            ret.Add(new NPOIValue(sheetName, currentRow, 14, item.Uncertainty.Uncertainty.Value / item.Uncertainty.K));
                            ret.Add(new NPOIValue(sheetName, currentRow, 15, item.Uncertainty.K));
                            ret.Add(new NPOIValue(sheetName, currentRow, 16, item.Uncertainty.Uncertainty.Value));
                            ret.Add(new NPOIValue(sheetName, currentRow, 17, item.Uncertainty.EUncertaintyString));
                        }
                        currentRow++;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Adds the conclusion text at row 28 column 6 of InfoSheetName to the base cells.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_CalibrationBaseInfo()
        {
            List<NPOIValue> ret = base.GetInfo_CalibrationInfo_CalibrationBaseInfo();

            // A non-empty conclusion text from the settings for the certificate result is used as
            // it is.
            string conclusionTxt = GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", false);
            if (string.IsNullOrEmpty(conclusionTxt))
            {
                // Only Pass and UnPass build a default text. Any other status writes the empty or
                // null text from the settings lookup.
                if (Certificate.CertResult == CalibrationRecordTestItemStatus.Pass)
                {
                    string td1 = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S");
                    string td2 = "#BD18#";
                    string td3 = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL");
                    // Joins the localized qualified or unqualified text, the literal marker and
                    // the localized level text, with no separators between them.
                    conclusionTxt = string.Format("{0}{1}{2}", td1, td2, td3);
                }
                else if (Certificate.CertResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    string td1 = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S");
                    string td2 = "#BD18#";
                    string td3 = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL");
                    conclusionTxt = string.Format("{0}{1}{2}", td1, td2, td3);
                }
            }
            ret.Add(new NPOIValue(InfoSheetName, 28, 6, conclusionTxt));

            return ret;
        }

        /// <summary>
        /// For record exports of a JJG pressure regulator with a flowmeter, keeps exactly one
        /// custom record sheet, chosen by gauge count, flowmeter count and as-found/as-left mode.
        /// Every other case returns the base list.
        /// </summary>
        public override List<string> GetRemainingTemplateSheetNames(Helper.CertificateExcelInfo info)
        {
            if (!ShouldUseCustomRecordSheetStrategy(info))
                return base.GetRemainingTemplateSheetNames(info);

            // As-found and as-left records get the AFAL variant of the chosen sheet.
            bool isAsFoundAndAsLeft = info.Record.TestDataType == TestDataType.AsFoundAndAsLeft;
            bool isSingleGauge = IsSingleGauge(info);
            bool isSingleFlowmeter = IsSingleFlowmeter(info);

            // For example, a record with the low gauge ignored, no second flowmeter and
            // as-found/as-left data keeps only the AFAL single-gauge single-flowmeter sheet.
            if (isSingleGauge && isSingleFlowmeter)
                return new List<string> { isAsFoundAndAsLeft ? SHEETNAME_SELVENO_RECORD_AFAL_SINGLE_GAUGE_SINGLE_FLOWMETER : SHEETNAME_SELVENO_RECORD_SINGLE_GAUGE_SINGLE_FLOWMETER };
            if (!isSingleGauge && isSingleFlowmeter)
                return new List<string> { isAsFoundAndAsLeft ? SHEETNAME_SELVENO_RECORD_AFAL_DOUBLE_GAUGE_SINGLE_FLOWMETER : SHEETNAME_SELVENO_RECORD_DOUBLE_GAUGE_SINGLE_FLOWMETER };

            // With two flowmeters none of the four custom sheets fits, so the base selection is
            // used.
            return base.GetRemainingTemplateSheetNames(info);
        }

        /// <summary>
        /// Extends the base deletion list with custom record sheets that this export will not use.
        /// Names are added only when not already present, so there are no duplicates.
        /// </summary>
        public override List<string> GetDeletingTemplateSheetNames(Helper.CertificateExcelInfo info)
        {
            List<string> ret = base.GetDeletingTemplateSheetNames(info);

            // A certificate export deletes all four custom record sheets, whatever the device type
            // or standard.
            if (info != null && info.ExportType.ID == SheetType.Certificate.ID)
            {
                for (int i = 0; i < CustomRecordSheetNames.Length; i++)
                {
                    string sn = CustomRecordSheetNames[i];
                    if (!ret.Contains(sn))
                        ret.Add(sn);
                }
                return ret;
            }

            // Record exports outside the custom strategy keep the base deletion list unchanged.
            if (!ShouldUseCustomRecordSheetStrategy(info))
                return ret;

            // Everything among the four custom sheets that is not kept is deleted, so a
            // single-flowmeter record loses three of them. A two-flowmeter record loses all four
            // unless the base remaining list names one.
            List<string> remainingSheetNames = GetRemainingTemplateSheetNames(info);
            for (int i = 0; i < CustomRecordSheetNames.Length; i++)
            {
                string sn = CustomRecordSheetNames[i];
                if (!remainingSheetNames.Contains(sn) && !ret.Contains(sn))
                    ret.Add(sn);
            }

            return ret;
        }

        private bool ShouldUseCustomRecordSheetStrategy(Helper.CertificateExcelInfo info)
        {
            // All five conditions must hold: info and its record exist, the export is a record,
            // the standard is JJG, and the UUT type is the pressure regulator with flowmeter. A
            // null UUT info or UUT type makes the last comparison false.
            return info != null
                && info.Record != null
                && info.ExportType.ID == SheetType.Record.ID
                && info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG
                && info.Record.UUTInfo?.UUTType?.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER;
        }

        /// <summary>
        /// Prefers the UUT info's IgnoreLowPressureGauge. It falls back to the test data flag, and
        /// with neither it answers false, so the device is treated as having two gauges.
        /// </summary>
        private bool IsSingleGauge(Helper.CertificateExcelInfo info)
        {
            PressureRegulatorWithFlowmeterInfo uutInfo = info.Record.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            if (uutInfo != null)
                return uutInfo.IgnoreLowPressureGauge();

            JJF1328_2011_WithFlowmeter_TestData testData = info.Record.TestData as JJF1328_2011_WithFlowmeter_TestData;
            return testData?.IsIgnoreLowPressureGauge ?? false;
        }

        /// <summary>
        /// Checks the test data first, the reverse of IsSingleGauge's order, and answers true when
        /// the second flowmeter is not included.
        /// </summary>
        private bool IsSingleFlowmeter(Helper.CertificateExcelInfo info)
        {
            JJF1328_2011_WithFlowmeter_TestData testData = info.Record.TestData as JJF1328_2011_WithFlowmeter_TestData;
            if (testData != null)
                return !testData.IsIncludeFlowmeter2;

            PressureRegulatorWithFlowmeterInfo uutInfo = info.Record.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            // With no test data and no include flag on the UUT info, the second flowmeter is
            // assumed to be included, so the result is false.
            bool includeFlowmeter2 = uutInfo?.ExtendInfo?.IsIncludeFlowmeter2 ?? true;
            return !includeFlowmeter2;
        }
    }
}
