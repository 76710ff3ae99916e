/*
 * Builds the brief report for pressure-reducer records whose test data is JJF1328_2011_TestData.
 * It writes the base install-location entry, then 24 entries. These come from the tightness and
 * safety-valve checks and from the high and low gauge results and limits.
 */
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.CalibrationBriefReport
{
    /// <summary>
    /// 简要报告（JJF1328-2011-JYQ减压器)
    /// </summary>
    public class CalibrationBriefReport_JJF1328_2011_JYQ : CalibrationBriefReportBase
    {
        /// <summary>
        /// Returns empty for a null record or for test data of any other type, so in those cases
        /// the base entry is not written either.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null)
                return string.Empty;

            JJF1328_2011_TestData testDataTemp = record.TestData as JJF1328_2011_TestData;
            if (testDataTemp == null)
                return string.Empty;

            // Twelve check results come first, then twelve tolerance and maximum strings. This
            // order must match the key array below index for index: ConnectKeysandValues returns
            // an empty section when the lengths differ, and it pairs wrongly when only the order
            // differs.
            string[] value = new string[] { 
                testDataTemp.TestItemOfTightnessCheck.ToString(),
                testDataTemp.TestItemOfSafetyValveCheck.ToString(),
                testDataTemp.HighTestData.TestItemOfIsPassZeroError.ToString(),
                testDataTemp.HighTestData.TestItemOfReadingError.ToString(),
                testDataTemp.HighTestData.TestItemOfHysteresisError.ToString(),
                testDataTemp.HighTestData.TestItemOfTappedChanges.ToString(),
                testDataTemp.HighTestData.TestItemOfIndicatorSmothness.ToString(),
                testDataTemp.LowTestData.TestItemOfIsPassZeroError.ToString(),
                testDataTemp.LowTestData.TestItemOfReadingError.ToString(),
                testDataTemp.LowTestData.TestItemOfHysteresisError.ToString(),
                testDataTemp.LowTestData.TestItemOfTappedChanges.ToString(),
                testDataTemp.LowTestData.TestItemOfIndicatorSmothness.ToString(),

                testDataTemp.HighTestData.ToleranceOfReadingStr,
                testDataTemp.HighTestData.MaxReadingErrorStr,
                testDataTemp.HighTestData.ToleranceOfHysteresisErrorStr,
                testDataTemp.HighTestData.MaxHysteresisErrorStr,
                testDataTemp.HighTestData.ToleranceOfTappedChangesStr,
                testDataTemp.HighTestData.MaxTappedChangesStr,
                testDataTemp.LowTestData.ToleranceOfReadingStr,
                testDataTemp.LowTestData.MaxReadingErrorStr,
                testDataTemp.LowTestData.ToleranceOfHysteresisErrorStr,
                testDataTemp.LowTestData.MaxHysteresisErrorStr,
                testDataTemp.LowTestData.ToleranceOfTappedChangesStr,
                testDataTemp.LowTestData.MaxTappedChangesStr,
            };
            // H_ and L_ prefixes mark the high and low gauge; the TOf keys hold the allowed error
            // and the Max keys the largest measured one.
            string[] key = new string[] { "Tightness", "SafetyValve", "H_ZeroE", "H_ReadingE", "H_HysteresisE", 
                "H_TappedChanges", "H_IndicatorSmothness",
                "L_ZeroE", "L_ReadingE","L_HysteresisE","L_TappedChangesE","L_IndicatorSmothness",
                
                "H_TOfReadingE","H_MaxReadingE","H_TOfHysteresisE",
            "H_MaxHysteresisE","H_TOfTappedChanges","H_MaxTappedChanges",
            "L_TOfReadingE","L_MaxReadingE","L_TOfHysteresisE",
            "L_MaxHysteresisE","L_TOfTappedChanges","L_MaxTappedChanges",
            };
            string baseInfo = base.GetReport(record);

            // When the base returned text, one more ┋ joins the two parts, giving
            // InstallLocation═…┋Tightness═…; otherwise only this report's entries are returned.
            return string.IsNullOrEmpty(baseInfo) ? ConnectKeysandValues(key, value) : baseInfo + SEPARATORONE + ConnectKeysandValues(key, value);
        }
    }
}
