/*
 * Builds the brief report for pressure scanners whose test data is JJF329_2022_TestData, and only
 * when the record's standard type is JJG. The test data holds one group per channel set: a single
 * group gives plain values, and several give one line per group prefixed by its range text. Eight
 * result and limit fields are collected this way, then the client version and service condition ID
 * are added. The whole is appended to the base install-location entry. The public key constants
 * let code reading the report with GetReportKeyAndValues use the same names.
 */
using System.Linq;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Calibration.CalibrationBriefReport
{
    /// <summary>
    /// Key names for this report's entries. The TOf keys carry the allowed error and the Max keys
    /// the largest measured error, for reading, hysteresis and channel uniformity.
    /// </summary>
    public class CalibrationBriefReport_JJF329_2022_PressureScanner : CalibrationBriefReportBase
    {
        /// <summary>
        /// 示值误差
        /// </summary>
        public const string TEST_ITEM_OF_READING_ERROR = "ReadingE";
        /// <summary>
        /// 回程误差
        /// </summary>
        public const string TEST_ITEM_OF_HYSTERESIS_ERROR = "HysteresisE";

        /// <summary>
        /// 允许误差
        /// </summary>
        public const string TOLERANCE_OF_READING_STR = "TOfReadingE";
        /// <summary>
        /// 最大示值误差
        /// </summary>
        public const string MAX_READING_ERROR_STR = "MaxReadingE";
        /// <summary>
        /// 回程误差允许误差
        /// </summary>
        public const string TOLERANCE_OF_HYSTERESIS_ERROR_STR = "TOfHysteresisE";
        /// <summary>
        /// 回程误差最大误差
        /// </summary>
        public const string MAX_HYSTERESIS_ERROR_STR = "MaxHysteresisE";

        /// <summary>
        /// 同通道间一致性允许误差
        /// </summary>
        public const string TOLERANCE_OF_UNIFORMITY_DIFFERENT_CHANNELS_STR = "TOfUniformityDifferentChannels";
        /// <summary>
        /// 同通道间一致性最大回程
        /// </summary>
        public const string MAX_UNIFORMITY_DIFFERENT_CHANNELS_STR = "MaxUniformityDifferentChannels";

        public override string GetReport(CalibrationRecord record)
        {
            // A null record, or any standard type other than JJG, returns empty with no
            // install-location entry either.
            if (record == null)
                return string.Empty;
            else if (record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                JJF329_2022_TestData testDataTemp = record.TestData as JJF329_2022_TestData;
                if (testDataTemp == null)
                    return string.Empty;
                // Each field starts empty. Test data with no groups, or a null group list,
                // therefore still writes all ten keys, with empty values for the first eight.
                string TestItemOfReadingError = string.Empty;
                string TestItemOfHysteresisError = string.Empty;
                string ToleranceOfReadingStr = string.Empty;
                string MaxReadingErrorStr = string.Empty;
                string ToleranceOfHysteresisErrorStr = string.Empty;
                string MaxHysteresisErrorStr = string.Empty;
                string ToleranceOfUniformityOfDifferentChannelsStr = string.Empty;
                string MaxUniformityOfDifferentChannelsStr = string.Empty;
                if (testDataTemp.TestDataGroup != null && testDataTemp.TestDataGroup.Count > 0)
                {
                    // A single group writes its values as they are, without any range prefix.
                    if (testDataTemp.TestDataGroup.Count == 1)
                    {
                        var testDataInner = testDataTemp.TestDataGroup.FirstOrDefault();
                        if (testDataInner != null)
                        {
                            TestItemOfReadingError = testDataInner.TestItemOfReadingError.ToString();
                            TestItemOfHysteresisError = testDataInner.TestItemOfHysteresisError.ToString();

                            ToleranceOfReadingStr = testDataInner.ToleranceOfReadingStr;
                            MaxReadingErrorStr = testDataInner.MaxReadingErrorStr;
                            ToleranceOfHysteresisErrorStr = testDataInner.ToleranceOfHysteresisErrorStr;
                            MaxHysteresisErrorStr = testDataInner.MaxHysteresisErrorStr;
                            ToleranceOfUniformityOfDifferentChannelsStr = testDataInner.ToleranceOfUniformityOfDifferentChannelsStr;
                            MaxUniformityOfDifferentChannelsStr = testDataInner.MaxUniformityOfDifferentChannelsStr;
                        }
                    }
                    else
                    {
                        // With several groups, each field becomes range:value lines joined by
                        // CRLF, and the last line gets no break. For two groups with range texts
                        // R1 and R2, ReadingE becomes R1:<result1>, CRLF, R2:<result2>. A null
                        // group is skipped, but line breaks follow the index, so a null last group
                        // leaves a trailing CRLF. CRLF does not clash with the ┋ and ═ separators.
                        for (int i = 0; i < testDataTemp.TestDataGroup.Count; i++)
                        {
                            var testDataInner = testDataTemp.TestDataGroup[i];
                            if (testDataInner != null)
                            {
                                string range = testDataInner.ChannelGroupInfo.RangeText;
                                string rowFlag = (i < testDataTemp.TestDataGroup.Count - 1) ? "\r\n" : string.Empty;
                                TestItemOfReadingError += range + ":" + testDataInner.TestItemOfReadingError.ToString() + rowFlag;
                                TestItemOfHysteresisError += range + ":" + testDataInner.TestItemOfHysteresisError.ToString() + rowFlag;

                                ToleranceOfReadingStr += range + ":" + testDataInner.ToleranceOfReadingStr + rowFlag;
                                MaxReadingErrorStr += range + ":" + testDataInner.MaxReadingErrorStr + rowFlag;
                                ToleranceOfHysteresisErrorStr += range + ":" + testDataInner.ToleranceOfHysteresisErrorStr + rowFlag;
                                MaxHysteresisErrorStr += range + ":" + testDataInner.MaxHysteresisErrorStr + rowFlag;
                                ToleranceOfUniformityOfDifferentChannelsStr += range + ":" + testDataInner.ToleranceOfUniformityOfDifferentChannelsStr + rowFlag;
                                MaxUniformityOfDifferentChannelsStr += range + ":" + testDataInner.MaxUniformityOfDifferentChannelsStr + rowFlag;
                            }
                        }
                    }
                }

                // Ten values in the same order as the ten keys below. The version comes from the
                // global client version, and the service condition ID from the UUT info of the
                // test data.
                string[] value = new string[] {
                 TestItemOfReadingError,
                TestItemOfHysteresisError,
                ToleranceOfReadingStr,
                MaxReadingErrorStr,
                ToleranceOfHysteresisErrorStr,
                MaxHysteresisErrorStr,
                ToleranceOfUniformityOfDifferentChannelsStr,
                MaxUniformityOfDifferentChannelsStr,
                GlobalParam.Instance.ClientVersion.ToString(),
                testDataTemp.UUTInfo.ServiceCondition.ID.ToString(),
            };
                string[] key = new string[] 
            { 
            TEST_ITEM_OF_READING_ERROR, TEST_ITEM_OF_HYSTERESIS_ERROR, 
            TOLERANCE_OF_READING_STR, MAX_READING_ERROR_STR,
            TOLERANCE_OF_HYSTERESIS_ERROR_STR, MAX_HYSTERESIS_ERROR_STR, TOLERANCE_OF_UNIFORMITY_DIFFERENT_CHANNELS_STR,MAX_UNIFORMITY_DIFFERENT_CHANNELS_STR,VERSION,
            UUT_SERVICECONDITION_ID
            };
                // The base entry comes first, then these entries, joined by ┋ when the base
                // returned text.
                string baseInfo = base.GetReport(record);

                return string.IsNullOrEmpty(baseInfo) ? ConnectKeysandValues(key, value) : baseInfo + SEPARATORONE + ConnectKeysandValues(key, value);
            }
            else return string.Empty;
        }
    }
}
