/*
 * Builds the cell values for a pressure scanner calibration workbook using the JJF329_2022 test
 * data layout, on top of the pressure export base class. Each overridden data method returns a
 * list of NPOIValue entries, each naming a sheet, a row, a column and a value. The info sheet gets
 * the scanner and profile summary. The test item sheet gets per-group verdicts. The test data
 * sheet gets set point rows, per-channel results and raw cycle readings, with each channel group
 * shifted right by a fixed column block. The sheet-name overrides choose single-group or
 * multi-group (_X) templates from the pass status and the cycle count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.SpreadSheet;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Every channel group of a multi-group scanner is laid out as an identical column block, so
    /// one layout serves any number of groups.
    /// </summary>
    public class JJF329_2022_ExportData : PressureExportDataBase
    {
        /// <summary>
        /// Width of one group's column block: group g starts at column 110 * g, so group 0 is at
        /// column 0 and group 2 is at column 220.
        /// </summary>
        private const int GROUP_COLUMNNUMBER = 110;
        /// <summary>
        /// First set point row on the test data sheet (row 31 + i for the i-th set point). The info
        /// sheet also uses it as the sensor type column, so changing it moves that cell too.
        /// </summary>
        private const int SETPOINT_FIRSTLINE = 31;
        /// <summary>
        /// First row of channel 0's block on the test data sheet.
        /// </summary>
        private const int CHANNEL_FIRSTLINE = 68;
        /// <summary>
        /// Rows reserved per channel: channel c starts at row 68 + 37 * c, so channel 2 starts at
        /// row 142.
        /// </summary>
        private const int CHANNEL_ROWNUMBER = 37;
        /// <summary>
        /// Column of the first raw-reading block for cycle 0. The info sheet also uses it as the
        /// lower range value column, so both move together.
        /// </summary>
        private const int DATA_FISTCOLUMN = 28;
        /// <summary>
        /// Column stride between cycles' raw-reading blocks; only offsets 0 to 8 of each 13-column
        /// block are written.
        /// </summary>
        private const int DATA_COLUMNNUMBER = 13;

        /// <summary>
        /// These are language resource keys, not literal sheet names; they go through
        /// ConvertLanguageResourceToSheetName before use. The _X keys are the multi-group variants
        /// of the base class's keys.
        /// </summary>
        public const string SHEETNAME_SELVENO_CERTIFICATE_X = "LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE_X";
        public const string SHEETNAME_SELVENO_NOTICE_X = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_X";
        public const string SHEETNAME_SELVENO_RECORD_ONE_X = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_ONE_X";
        public const string SHEETNAME_SELVENO_RECORD_TWO_X = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_TWO_X";

        /// <summary>
        /// Keeps the base UUT values and appends scanner-specific cells only when UUTInfo is a
        /// PressureScannerInfo. Multi-group scanners get one info row per group from row 2 down,
        /// using columns 26 to 34 and 39 to 42. A single-group scanner fills the same columns on
        /// row 2 only.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> values = base.GetInfo_UUTInfo_UUTIndexInfo();
            PressureScannerInfo pressureInfo = CalRecord.UUTInfo as PressureScannerInfo;
            if (pressureInfo != null)
            {
                values.Add(new NPOIValue(InfoSheetName, 21, 3, pressureInfo.ChannelCount));

                if (pressureInfo.PressureScannerExtendInfo != null)
                {
                    // The multi-group flag itself is written to row 23, column 3, so the template
                    // can branch on it.
                    values.Add(new NPOIValue(InfoSheetName, 23, 3, pressureInfo.PressureScannerExtendInfo.IsMultiGroup));
                    if (pressureInfo.PressureScannerExtendInfo.IsMultiGroup)
                    {
                        if (pressureInfo.PressureScannerExtendInfo.ChannelGroups != null)
                        {
                            //通道组
                            for (int i = 0; i < pressureInfo.PressureScannerExtendInfo.ChannelGroups.Count; i++)
                            {
                                PressureScannerChannelGroup group = pressureInfo.PressureScannerExtendInfo.ChannelGroups[i];
                                // Column 26 holds the 1-based group number, so the group at index
                                // 0 is written as 1.
                                values.Add(new NPOIValue(InfoSheetName, 2 + i, 26, i + 1));
                                values.Add(new NPOIValue(InfoSheetName, 2 + i, 27, group.RangeText));
                                values.Add(new NPOIValue(InfoSheetName, 2 + i, DATA_FISTCOLUMN, group.InputSignalLRV));
                                values.Add(new NPOIValue(InfoSheetName, 2 + i, 29, group.InputSignalURV));
                                values.Add(new NPOIValue(InfoSheetName, 2 + i, 30, group.InputSignalUnitObject.Name));
                                values.Add(new NPOIValue(InfoSheetName, 2 + i, SETPOINT_FIRSTLINE, group.PressureSensorType));
                                values.Add(new NPOIValue(InfoSheetName, 2 + i, 32, group.ToleranceLevelSelectedItem));
                                values.Add(new NPOIValue(InfoSheetName, 2 + i, 33, group.UUTResolution));
                                // Only channels marked IsChecked are counted; a group with a null
                                // channel list writes 0 instead of leaving the cell empty.
                                if (group.Channels != null)
                                    values.Add(new NPOIValue(InfoSheetName, 2 + i, 34, group.Channels.Where(c => c.IsChecked).Count()));
                                else
                                    values.Add(new NPOIValue(InfoSheetName, 2 + i, 34, 0));
                            }

                            // Sub-range profile i is written onto row 2 + i, pairing it with group
                            // i purely by list position. Nothing here matches a sub-range to a
                            // group by any key.
                            if (TestData != null && TestData.Profile is PressureScannerCalibrationProfile)
                            {
                                PressureScannerCalibrationProfile pressureScannerProfile = TestData.Profile as PressureScannerCalibrationProfile;
                                if (pressureScannerProfile != null && pressureScannerProfile.SubRangeProfiles != null)
                                {
                                    for (int i = 0; i < pressureScannerProfile.SubRangeProfiles.Count; i++)
                                    {
                                        PressureScannerSubRangeCalibrationProfile sub = pressureScannerProfile.SubRangeProfiles[i];
                                        values.Add(new NPOIValue(InfoSheetName, 2 + i, 39, sub.Points.Count));
                                        values.Add(new NPOIValue(InfoSheetName, 2 + i, 40, sub.SetPointNumber));
                                        values.Add(new NPOIValue(InfoSheetName, 2 + i, 41, sub.NegativeSetPointNumber));
                                        values.Add(new NPOIValue(InfoSheetName, 2 + i, 42, sub.Cycles));
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A single-group scanner is written as group 1 on row 2, so the template
                        // reads it through the same columns as multi-group row 0.
                        values.Add(new NPOIValue(InfoSheetName, 2, 26, 1));
                        values.Add(new NPOIValue(InfoSheetName, 2, DATA_FISTCOLUMN, pressureInfo.Range?.Down?.P));
                        values.Add(new NPOIValue(InfoSheetName, 2, 29, pressureInfo.Range?.Up?.P));

                        // For sensor type A, ".a" is appended to both the range text and the unit
                        // text. For example, a range whose text is "0~100 kPa" would be written as
                        // "0~100 kPa.a".
                        if (pressureInfo.SensorType == PressureSensorType.A)
                        {
                            values.Add(new NPOIValue(InfoSheetName, 2, 27, $"{pressureInfo.Range}.a"));
                            values.Add(new NPOIValue(InfoSheetName, 2, 30, $"{pressureInfo.Range?.Unit}.a"));
                        }
                        else
                        {
                            values.Add(new NPOIValue(InfoSheetName, 2, 27, pressureInfo.Range));
                            values.Add(new NPOIValue(InfoSheetName, 2, 30, pressureInfo.Range?.Unit));
                        }


                        values.Add(new NPOIValue(InfoSheetName, 2, SETPOINT_FIRSTLINE, pressureInfo.SensorType));
                        // Defaults to the raw FSPercent, or null when Accuracy is null. A
                        // whole-number verification level is then replaced by a one-decimal
                        // string, so 1 becomes "1.0", while 0.5 stays a number.
                        object toleranceLevelSelectedItem = pressureInfo.Accuracy?.FSPercent;

                        if (pressureInfo.Accuracy != null && pressureInfo.Accuracy.Type == AccuracyType.VerificationLevel)
                        {
                            if (!double.IsNaN(pressureInfo.Accuracy.FSPercent))
                            {
                                bool isInt = (pressureInfo.Accuracy.FSPercent % 1) == 0;
                                if (isInt)
                                {
                                    toleranceLevelSelectedItem = pressureInfo.Accuracy.FSPercent.ToString("f1");
                                }
                            }
                        }
                        values.Add(new NPOIValue(InfoSheetName, 2, 32, toleranceLevelSelectedItem));
                        values.Add(new NPOIValue(InfoSheetName, 2, 33, pressureInfo.Resolution));

                        // The extend info is non-null here because of the outer check. A null
                        // channel list writes 0, just like the multi-group branch.
                        if (pressureInfo.PressureScannerExtendInfo.Channels != null)
                        {
                            values.Add(new NPOIValue(InfoSheetName, 2, 34, pressureInfo.PressureScannerExtendInfo.Channels.Where(c => c.IsChecked).Count()));
                        }
                        else
                        {
                            values.Add(new NPOIValue(InfoSheetName, 2, 34, 0));
                        }

                        // Only a PressureCalibrationProfile fills columns 39 to 42. With any other
                        // profile type those cells stay unwritten.
                        if (TestData != null)
                        {
                            PressureCalibrationProfile pressureProfile = TestData.Profile as PressureCalibrationProfile;
                            if (pressureProfile != null)
                            {
                                values.Add(new NPOIValue(InfoSheetName, 2, 39, pressureProfile.Points.Count));
                                values.Add(new NPOIValue(InfoSheetName, 2, 40, pressureProfile.SetPointNumber));
                                values.Add(new NPOIValue(InfoSheetName, 2, 41, pressureProfile.NegativeSetPointNumber));
                                values.Add(new NPOIValue(InfoSheetName, 2, 42, pressureProfile.Cycles));
                            }
                        }
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Writes each group's verdicts on rows 6 to 12. Reading error goes in column 1, hysteresis
        /// in column 3 and channel uniformity in column 5, each offset by the group block. Test
        /// data that is not JJF329_2022_TestData gives an empty list.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> values = new List<NPOIValue>();
            JJF329_2022_TestData testData = testDataBase as JJF329_2022_TestData;

            if (testData != null && testData.TestDataGroup != null)
            {
                for (int g = 0; g < testData.TestDataGroup.Count; g++)
                {
                    JJF329_2022_Inner_TestData groupData = testData.TestDataGroup[g];

                    // The offset comes from the list index, so a null group still takes up its
                    // column block and later groups keep their positions.
                    int startColumn = GROUP_COLUMNNUMBER * g;

                    if (groupData != null)
                    {
                        //读数误差
                        values.Add(new NPOIValue(sheetName, 6, 1 + startColumn, GetCalItemSettingTxt(groupData.TestItemOfReadingErrorWithCode)));
                        // Rows 7 and 8 take the max value and tolerance with units, and rows 9 and
                        // 10 take the same values with the unit removed. Row 11 is tolerance
                        // percent and row 12 is max percent, the reverse of the order in rows 7
                        // and 8.
                        values.Add(new NPOIValue(sheetName, 7, 1 + startColumn, groupData.MaxReadingErrorStr));
                        values.Add(new NPOIValue(sheetName, 8, 1 + startColumn, groupData.ToleranceOfReadingStr));
                        values.Add(new NPOIValue(sheetName, 9, 1 + startColumn, ExportDataBase.ConvertToStringWithoutUnit(groupData.MaxReadingErrorStr)));
                        values.Add(new NPOIValue(sheetName, 10, 1 + startColumn, ExportDataBase.ConvertToStringWithoutUnit(groupData.ToleranceOfReadingStr)));
                        values.Add(new NPOIValue(sheetName, 11, 1 + startColumn, groupData.ToleranceOfReadingPercentStr));
                        values.Add(new NPOIValue(sheetName, 12, 1 + startColumn, groupData.MaxReadingErrorPercentStr));

                        //回差
                        values.Add(new NPOIValue(sheetName, 6, 3 + startColumn, GetCalItemSettingTxt(groupData.TestItemOfHysteresisErrorWithCode)));
                        values.Add(new NPOIValue(sheetName, 7, 3 + startColumn, groupData.MaxHysteresisErrorStr));
                        values.Add(new NPOIValue(sheetName, 8, 3 + startColumn, groupData.ToleranceOfHysteresisErrorStr));
                        values.Add(new NPOIValue(sheetName, 9, 3 + startColumn, ExportDataBase.ConvertToStringWithoutUnit(groupData.MaxHysteresisErrorStr)));
                        values.Add(new NPOIValue(sheetName, 10, 3 + startColumn, ExportDataBase.ConvertToStringWithoutUnit(groupData.ToleranceOfHysteresisErrorStr)));
                        values.Add(new NPOIValue(sheetName, 11, 3 + startColumn, groupData.ToleranceOfHysteresisErrorPercentStr));
                        values.Add(new NPOIValue(sheetName, 12, 3 + startColumn, groupData.MaxHysteresisErrorPercentStr));

                        //不同通道之间的一致性
                        values.Add(new NPOIValue(sheetName, 6, 5 + startColumn, GetCalItemSettingTxt(groupData.TestItemOfUniformityOfDifferentChannelsWithCode)));
                        values.Add(new NPOIValue(sheetName, 7, 5 + startColumn, groupData.MaxUniformityOfDifferentChannelsStr));
                        values.Add(new NPOIValue(sheetName, 8, 5 + startColumn, groupData.ToleranceOfUniformityOfDifferentChannelsStr));
                        values.Add(new NPOIValue(sheetName, 9, 5 + startColumn, ExportDataBase.ConvertToStringWithoutUnit(groupData.MaxUniformityOfDifferentChannelsStr)));
                        values.Add(new NPOIValue(sheetName, 10, 5 + startColumn, ExportDataBase.ConvertToStringWithoutUnit(groupData.ToleranceOfUniformityOfDifferentChannelsStr)));
                        values.Add(new NPOIValue(sheetName, 11, 5 + startColumn, groupData.ToleranceOfUniformityOfDifferentChannelsPercentStr));
                        values.Add(new NPOIValue(sheetName, 12, 5 + startColumn, groupData.MaxUniformityOfDifferentChannelsPercentStr));

                        //合格判定
                        values.Add(new NPOIValue(sheetName, 6, 6 + startColumn, GetCalItemSettingTxt(groupData.TestResultWithCode)));

                        //不合格说明
                        values.Add(new NPOIValue(sheetName, 6, 7 + startColumn, groupData.NoPassContent));
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Fills the test data sheet for each group. It writes set point summaries from row 31,
        /// then one 37-row block per channel holding the summary, per-set-point results and the raw
        /// readings for every cycle. A null or unexpected test data object gives an empty list.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> values = new List<NPOIValue>();
            JJF329_2022_TestData testData = testDataBase as JJF329_2022_TestData;

            if (testData != null && testData.TestDataGroup != null)
            {
                for (int g = 0; g < testData.TestDataGroup.Count; g++)
                {
                    JJF329_2022_Inner_TestData groupData = testData.TestDataGroup[g];

                    int startColumn = GROUP_COLUMNNUMBER * g;

                    if (groupData != null)
                    {
                        //非通道数据
                        if (groupData.SetPointFinalResult != null && groupData.SetPointFinalResult.Count > 0)
                        {
                            for (int i = 0; i < groupData.SetPointFinalResult.Count; i++)
                            {
                                PressureScannerSetPointFinalResult finalResult = groupData.SetPointFinalResult[i];
                                if (finalResult == null) continue;

                                // The row comes from the list index, so a null set point entry
                                // leaves its row blank instead of moving later rows up.
                                int row = SETPOINT_FIRSTLINE + i;

                                values.Add(new NPOIValue(sheetName, row, 0 + startColumn, finalResult.CalibrationPoint.SequenceNumber));
                                values.Add(new NPOIValue(sheetName, row, 1 + startColumn, finalResult.CalibrationPoint.BindingSetPoint));
                                // Max and min UUT values are written without units here. The
                                // per-channel rows further down write them with units.
                                values.Add(new NPOIValue(sheetName, row, 2 + startColumn, ExportDataBase.ConvertToStringWithoutUnit(finalResult.MaxUUTValueString)));
                                values.Add(new NPOIValue(sheetName, row, 3 + startColumn, ExportDataBase.ConvertToStringWithoutUnit(finalResult.MinUUTValueString)));
                                values.Add(new NPOIValue(sheetName, row, 4 + startColumn, finalResult.UniformityOfDifferentChannelsString));
                            }
                        }

                        //通道数据
                        if (groupData.ChannelsTestData != null && groupData.ChannelsTestData.Count > 0)
                        {
                            for (int c = 0; c < groupData.ChannelsTestData.Count; c++)
                            {
                                PressureScannerChannelTestData channelTestData = groupData.ChannelsTestData[c];
                                // A channel lacking final results or raw data is skipped entirely.
                                // Because rows come from c, later channels keep their fixed blocks
                                // and the skipped block stays blank.
                                if (channelTestData == null || channelTestData.PressureDataFinalResult == null || channelTestData.PressureDataFinalResult.Count == 0 || channelTestData.PressureData == null || channelTestData.PressureData.Count == 0) continue;

                                // For example, channel 1 of any group starts at row 68 + 37 = 105.
                                int channelStartRow = CHANNEL_FIRSTLINE + c * CHANNEL_ROWNUMBER;

                                //各通道的误差
                                values.Add(new NPOIValue(sheetName, channelStartRow, 1 + startColumn, channelTestData.ChannelNumber));
                                values.Add(new NPOIValue(sheetName, channelStartRow + 1, 1 + startColumn, channelTestData.MaxReadingErrorStr));
                                values.Add(new NPOIValue(sheetName, channelStartRow + 2, 1 + startColumn, ExportDataBase.ConvertToStringWithoutUnit(channelTestData.MaxReadingErrorStr)));
                                values.Add(new NPOIValue(sheetName, channelStartRow + 3, 1 + startColumn, channelTestData.MaxReadingErrorPercentStr));
                                values.Add(new NPOIValue(sheetName, channelStartRow + 4, 1 + startColumn, channelTestData.MaxHysteresisErrorStr));
                                values.Add(new NPOIValue(sheetName, channelStartRow + 5, 1 + startColumn, ExportDataBase.ConvertToStringWithoutUnit(channelTestData.MaxHysteresisErrorStr)));
                                values.Add(new NPOIValue(sheetName, channelStartRow + 6, 1 + startColumn, channelTestData.MaxHysteresisErrorPercentStr));

                                // Per-set-point results go on consecutive rows from the channel
                                // start, in columns 2 to 13 and 20 to 23. These rows are the same
                                // ones that hold the column-1 summary.
                                for (int i = 0; i < channelTestData.PressureDataFinalResult.Count; i++)
                                {
                                    PressureScannerChannelSetPointFinalResult finalResult = channelTestData.PressureDataFinalResult[i];
                                    if (finalResult == null) continue;

                                    values.Add(new NPOIValue(sheetName, channelStartRow, 2 + startColumn, finalResult.CalibrationPoint.SequenceNumber));
                                    values.Add(new NPOIValue(sheetName, channelStartRow, 3 + startColumn, finalResult.CalibrationPoint.BindingSetPoint));
                                    values.Add(new NPOIValue(sheetName, channelStartRow, 4 + startColumn, finalResult.AscAverageValueString));
                                    values.Add(new NPOIValue(sheetName, channelStartRow, 5 + startColumn, finalResult.DescAverageValueString));
                                    values.Add(new NPOIValue(sheetName, channelStartRow, 6 + startColumn, finalResult.MaxReadingErrorString));
                                    values.Add(new NPOIValue(sheetName, channelStartRow, 7 + startColumn, finalResult.MaxHysteresisErrorString));
                                    values.Add(new NPOIValue(sheetName, channelStartRow, 8 + startColumn, finalResult.IsReadingErrorPass));
                                    values.Add(new NPOIValue(sheetName, channelStartRow, 9 + startColumn, finalResult.IsHysteresisErrorPass));
                                    values.Add(new NPOIValue(sheetName, channelStartRow, 10 + startColumn, finalResult.AverageValueOfAscDescAverageString));
                                    values.Add(new NPOIValue(sheetName, channelStartRow, 11 + startColumn, finalResult.AltitudeCorrectionString));
                                    values.Add(new NPOIValue(sheetName, channelStartRow, 12 + startColumn, finalResult.MaxUUTValueString));
                                    values.Add(new NPOIValue(sheetName, channelStartRow, 13 + startColumn, finalResult.MinUUTValueString));

                                    // Column 20 gets the expanded uncertainty divided by K, column
                                    // 21 gets K and column 22 the expanded value. For example, U =
                                    // 0.02 with K = 2 writes 0.01, 2 and 0.02.
                                    if (finalResult.Uncertainty?.Uncertainty != null)
                                    {
                                        values.Add(new NPOIValue(sheetName, channelStartRow, 20 + startColumn, finalResult.Uncertainty.Uncertainty.Value / finalResult.Uncertainty.K));
                                        values.Add(new NPOIValue(sheetName, channelStartRow, 21 + startColumn, finalResult.Uncertainty.K));
                                        values.Add(new NPOIValue(sheetName, channelStartRow, 22 + startColumn, finalResult.Uncertainty.Uncertainty.Value));
                                        values.Add(new NPOIValue(sheetName, channelStartRow, 23 + startColumn, finalResult.Uncertainty.EUncertaintyString));
                                    }

                                    // The row advances only after a written result; a null result
                                    // hits continue first, so the next result takes its row.
                                    channelStartRow++;
                                }

                                // Raw readings are placed by each point's SequenceNumber, not by
                                // list order, so sequence 1 lands on the channel's first row. The
                                // row is recomputed from the constants, so the channelStartRow
                                // increments above do not affect it.
                                for (int k = 0; k < channelTestData.PressureData.Count; k++)
                                {
                                    RoundTripPressureScannerChannelSetPointData pointData = channelTestData.PressureData[k];
                                    if (pointData == null) continue;

                                    int row = CHANNEL_FIRSTLINE + c * CHANNEL_ROWNUMBER + pointData.SequenceNumber - 1;
                                    // For example, CycleIndex 1 in group 0 gives column 28 + 13 =
                                    // 41, and the nine values fill columns 41 to 49.
                                    int newColumn = DATA_FISTCOLUMN + pointData.CycleIndex * DATA_COLUMNNUMBER + startColumn;

                                    values.Add(new NPOIValue(sheetName, row, 0 + newColumn, pointData.AscRefValueString));
                                    values.Add(new NPOIValue(sheetName, row, 1 + newColumn, pointData.DescRefValueString));
                                    values.Add(new NPOIValue(sheetName, row, 2 + newColumn, pointData.AscUUTValueString));
                                    values.Add(new NPOIValue(sheetName, row, 3 + newColumn, pointData.DescUUTValueString));
                                    values.Add(new NPOIValue(sheetName, row, 4 + newColumn, pointData.AscReadingErrorString));
                                    values.Add(new NPOIValue(sheetName, row, 5 + newColumn, pointData.DescReadingErrorString));
                                    values.Add(new NPOIValue(sheetName, row, 6 + newColumn, pointData.ReadingErrorString));
                                    values.Add(new NPOIValue(sheetName, row, 7 + newColumn, pointData.HysteresisErrorString));
                                    values.Add(new NPOIValue(sheetName, row, 8 + newColumn, pointData.AltitudeCorrectionString));
                                }
                            }
                        }
                    }
                }
            }
            return values;
        }

        #region
        /// <summary>
        /// Lists the eight template sheet keys this export knows: the base class's single-group
        /// certificate, notice and record keys alongside the _X multi-group keys.
        /// </summary>
        public override List<string> AllSheetNames
        {
            get
            {
                List<string> names = new List<string>() { SHEETNAME_SELVENO_CERTIFICATE, SHEETNAME_SELVENO_NOTICE, SHEETNAME_SELVENO_CERTIFICATE_X, SHEETNAME_SELVENO_NOTICE_X, SHEETNAME_SELVENO_RECORD_ONE, SHEETNAME_SELVENO_RECORD_TWO, SHEETNAME_SELVENO_RECORD_ONE_X, SHEETNAME_SELVENO_RECORD_TWO_X };

                return names;
            }
        }

        /// <summary>
        /// Picks the one template sheet to keep. JJG records choose by export type, pass status,
        /// group mode and cycle count. Other standards choose the ADT certificate by test data
        /// type. Any case not matched falls through to the base class.
        /// </summary>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            if (info != null && info.Record != null)
            {
                // UUTConfiguration is read without a null check, so a record reaching this point
                // needs it set.
                if (info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    // Both stay null when UUTInfo is not a PressureScannerInfo. In that case the
                    // certificate branch returns nothing and falls through to the base, while the
                    // record branch falls back to RECORD_ONE.
                    int? cycles = null;
                    bool? isMultiScanners = null;
                    PressureScannerInfo pressureScannerInfo = info.Record?.UUTInfo as PressureScannerInfo;
                    if (pressureScannerInfo != null)
                    {
                        if (pressureScannerInfo.PressureScannerExtendInfo?.IsMultiGroup == true)
                        {
                            PressureScannerCalibrationProfile pressureProfile = info.Record.TestData?.Profile as PressureScannerCalibrationProfile;
                            // A multi-group scanner takes the largest cycle count across its
                            // sub-ranges, so one sub-range with 2 cycles selects the two-cycle
                            // record even if others have 1.
                            cycles = pressureProfile?.SubRangeProfiles?.Max(p => p.Cycles);
                            isMultiScanners = true;
                        }
                        else
                        {
                            cycles = info.Record.TestData?.Profile?.Cycles;
                            isMultiScanners = false;
                        }
                    }


                    if (info.ExportType.ID == SheetType.Certificate.ID)
                    {
                        // A passing record gets the certificate sheet, and any other status gets
                        // the notice sheet.
                        if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                        {
                            if (isMultiScanners == false) return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE);
                            if (isMultiScanners == true) return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE_X);
                        }
                        else
                        {
                            if (isMultiScanners == false) return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE);
                            if (isMultiScanners == true) return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE_X);
                        }
                    }
                    else if (info.ExportType.ID == SheetType.Record.ID)
                    {
                        // Exactly 1 cycle selects the one-cycle record and more than 1 selects the
                        // two-cycle record. For example, 3 cycles with multiple groups gives
                        // RECORD_TWO_X.
                        if (cycles == 1)
                        {
                            if (isMultiScanners == false) return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_ONE);
                            if (isMultiScanners == true) return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_ONE_X);
                        }
                        else if (cycles > 1)
                        {
                            if (isMultiScanners == false) return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_TWO);
                            if (isMultiScanners == true) return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_TWO_X);
                        }
                        // Reached when cycles is null, zero or negative, or the group mode is
                        // unknown; it always returns the single-group one-cycle record.
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_ONE);
                    }
                }
                else
                {
                    // For non-JJG standards the choice depends only on whether the record holds
                    // both as-found and as-left data.
                    if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft) return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE_AFAL);
                    return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE);
                }
            }

            // Reached when info or its record is null, when a JJG certificate has no known group
            // mode, or when a JJG export type is neither certificate nor record.
            return base.GetRemainingTemplateSheetNames(info);
        }

        /// <summary>
        /// Adds nothing to the base class; deletion is left entirely to it.
        /// </summary>
        public override List<string> GetDeletingTemplateSheetNames(CertificateExcelInfo info)
        {
            return base.GetDeletingTemplateSheetNames(info);
        }
        #endregion
    }
}
