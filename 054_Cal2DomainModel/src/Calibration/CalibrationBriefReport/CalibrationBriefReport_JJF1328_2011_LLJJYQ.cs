/*
 * Builds the brief report for pressure reducers with flowmeters, read from
 * JJF1328_2011_WithFlowmeter_TestData. After the base install-location entry come 36 entries. The
 * first 16 are check results: sealing and safety valve, five per high and low gauge, and two per
 * flowmeter. The last 20 are tolerance and maximum strings: six per gauge and four per flowmeter.
 * Gauge keys match those of the reducer report without flowmeters, with F1_ and F2_ entries added.
 */
using Cal2.DomainModel.Calibration.TestData.PressureRegulatorWithFlowmeter;

namespace Cal2.DomainModel.Calibration.CalibrationBriefReport
{
    /// <summary>
    /// 简要报告（JJF1328-2011-LLJJYQ.)流量计减压器
    /// </summary>
    public class CalibrationBriefReport_JJF1328_2011_LLJJYQ : CalibrationBriefReportBase
    {
        /// <summary>
        /// A null record or a test-data object of another type gives an empty string.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null)
                return string.Empty;

            JJF1328_2011_WithFlowmeter_TestData testDataTemp = record.TestData as JJF1328_2011_WithFlowmeter_TestData;
            if (testDataTemp == null)
                return string.Empty;

            // The sealing and safety-valve results are stored under the Tightness and SafetyValve
            // keys. Flowmeters have only reading and hysteresis items, with no zero, tapped-change
            // or smoothness ones.
            string[] value = new string[] { 
                testDataTemp.CommonTestItemOfSealing.ToString(),
                testDataTemp.CommonTestItemOfSafetyValve.ToString(),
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
                testDataTemp.Flowmeter1TestData.TestItemOfReadingError.ToString(),
                testDataTemp.Flowmeter1TestData.TestItemOfHysteresisError.ToString(),
                testDataTemp.Flowmeter2TestData.TestItemOfReadingError.ToString(),
                testDataTemp.Flowmeter2TestData.TestItemOfHysteresisError.ToString(),
                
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

                testDataTemp.Flowmeter1TestData.ToleranceOfReadingStr,
                testDataTemp.Flowmeter1TestData.MaxReadingErrorStr,
                testDataTemp.Flowmeter1TestData.ToleranceOfHysteresisErrorStr,
                testDataTemp.Flowmeter1TestData.MaxHysteresisErrorStr,

                testDataTemp.Flowmeter2TestData.ToleranceOfReadingStr,
                testDataTemp.Flowmeter2TestData.MaxReadingErrorStr,
                testDataTemp.Flowmeter2TestData.ToleranceOfHysteresisErrorStr,
                testDataTemp.Flowmeter2TestData.MaxHysteresisErrorStr
            };
            // Keys are grouped in the same blocks as the values: results for high, low, F1 and F2,
            // then limits for high, low, F1 and F2. To insert an item, add it to the matching
            // block in both arrays at the same index.
            string[] key = new string[] { "Tightness", "SafetyValve", "H_ZeroE", "H_ReadingE", "H_HysteresisE", 
                "H_TappedChanges", "H_IndicatorSmothness",
                "L_ZeroE", "L_ReadingE","L_HysteresisE","L_TappedChangesE","L_IndicatorSmothness",
                
                "F1_ReadingE","F1_HysteresisE","F2_ReadingE","F2_HysteresisE",
                
                "H_TOfReadingE","H_MaxReadingE","H_TOfHysteresisE",
            "H_MaxHysteresisE","H_TOfTappedChanges","H_MaxTappedChanges",
            
            "L_TOfReadingE","L_MaxReadingE","L_TOfHysteresisE",
            "L_MaxHysteresisE","L_TOfTappedChanges","L_MaxTappedChanges",

            "F1_TOfReadingE","F1_MaxReadingE","F1_TOfHysteresisE",
            "F1_MaxHysteresisE",

            "F2_TOfReadingE","F2_MaxReadingE","F2_TOfHysteresisE",
            "F2_MaxHysteresisE"
            };
            string baseInfo = base.GetReport(record);

            // A ┋ joins the base entry and this report's entries, but only when the base returned
            // text.
            return string.IsNullOrEmpty(baseInfo) ? ConnectKeysandValues(key, value) : baseInfo + SEPARATORONE + ConnectKeysandValues(key, value);
        }

    }
}
