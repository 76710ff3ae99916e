/*
 * Builds the brief report for barometers whose test data is JJG1084_2013_TestData. It writes the
 * base install-location entry, then five check results: appearance, function, reading error,
 * hysteresis and stability. Then come the maximum and allowed values for stability, reading and
 * hysteresis.
 */
using System.Runtime.Remoting.Messaging;
using Cal2.DomainModel.Calibration.TestData;
using System.Resources;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Util;
using System.Reflection.Emit;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.CalibrationBriefReport
{
    /// <summary>
    /// 简要报告（JJG1084_2013_QYJ)气压计
    /// </summary>
    public class CalibrationBriefReport_JJG1084_2013_QYJ : CalibrationBriefReportBase
    {
        /// <summary>
        /// A null record or another test-data type returns empty.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null)
                return string.Empty;
            JJG1084_2013_TestData testDataTemp = record.TestData as JJG1084_2013_TestData;
            if (testDataTemp == null)
                return string.Empty;

            // Eleven values are matched by index to the eleven keys below. Here each Max value
            // comes before its TOf value.
            string[] value = new string[] { 
                testDataTemp.TestItemOfAppearanceCheck.ToString(),
                testDataTemp.TestItemOfFunction.ToString(),
                testDataTemp.TestItemOfReadingError.ToString(),
                testDataTemp.TestItemOfHysteresisError.ToString(),
                testDataTemp.TestItemOfStability.ToString(),
                testDataTemp.MaxStabilityValueErrorStr,
                testDataTemp.ToleranceOfStabilityStr,
                testDataTemp.MaxReadingErrorStr,
                testDataTemp.ToleranceOfReadingStr,
                testDataTemp.MaxHysteresisErrorStr,
                testDataTemp.ToleranceOfHysteresisErrorStr
            };
            string[] key = new string[] { "Appearance", "Function", "ReadingE", "HysteresisE", "Stability",
                "MaxStabilityE","TOfStabilityE","MaxReadingE","TOfReadingE","MaxHysteresisE","TOfHysteresisE"};
            string baseInfo = base.GetReport(record);

            return string.IsNullOrEmpty(baseInfo) ? ConnectKeysandValues(key, value) : baseInfo + SEPARATORONE + ConnectKeysandValues(key, value);
        }
    }
}
