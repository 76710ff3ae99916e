/*
 * Builds the brief report text for a record holding ThermistorThermometerTestData, returning an
 * empty string for a null record or any other test data type. GetReport formats the tolerance,
 * error and pass/fail result of the indicator's reading, hysteresis and data difference items. It
 * adds the UUT type, client version and service condition ID, and pairs these twelve values by
 * position with the key constants. The base report for the same record, when not empty, is placed
 * in front with a "┋" separator.
 */
using System;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
namespace Cal2.DomainModel.Calibration.CalibrationBriefReport.Temperatures
{
    class CalibrationBriefReport_ThermistorThermometer : CalibrationBriefReportBase
    {
        /// <summary>
        /// Key texts written into the report: each tolerance key labels the allowed limit, each
        /// error key the error string, and each result key the pass/fail outcome.
        /// </summary>
        public const string TOLERANCE_OF_READING_STR = "TOfReadingE";  //示值误差量值

        public const string TEST_ITEM_OF_READING_ERROR = "MaxReadingE";  //示值误差

        public const string TOLERANCE_OF_READING_RESULT = "ReadingResult";  //示值误差结果

        public const string TOLERANCE_OF_HYSTERESIS_STR = "TOfHysteresisE";  //回程误差量值

        public const string TEST_ITEM_OF_HYSTERESIS_ERROR = "MaxHysteresisE";  //回程误差

        public const string TOLERANCE_OF_HYSTERESIS_RESULT = "HysteresisResult";  //回程误差结果

        public const string TOLERANCE_OF_DIFFERENCE_STR = "TOfDifferenceE";  //数总量值

        public const string TEST_ITEM_OF_DIFFERENCE_ERROR = "MaxDifferenceE";  //数总

        public const string TOLERANCE_OF_DIFFERENCE_RESULT = "DifferenceResult";  //数总结果

        public const string TEST_ITEM_OF_UUT_TYPE = "Type";  //型号


        #region ICalibrationBreifReport 成员

        /// <summary>
        /// Returns empty text for a null record or other test data. Otherwise it returns the
        /// key/value detail, preceded by the base report and "┋" when that base report is not
        /// empty.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (null == record)
            {
                return string.Empty;
            }

            // A null TestData makes the as-cast yield null, which also returns empty below.
            ThermistorThermometerTestData currentTestData = record.TestData as ThermistorThermometerTestData;
            if (null == currentTestData)
            {
                return string.Empty;
            }
            // The set-point unit is attached to all six tolerance and error strings, even though
            // they come from the indicator test.
            string switchUnit = currentTestData.SetPointUnitString;
            string outputSignal = currentTestData.DUTOutputSingalUnitString;
            // Twelve values at the same indexes as the twelve keys below; moving one without the
            // other puts values under the wrong keys.
            string[] detailReportItemValues = new string[]
            {               
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString, switchUnit),
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr,switchUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfIndicator.TestItemOfReadingError.TestItemStatus.ToString()),
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString, switchUnit),
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr,switchUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfIndicator.TestItemOfHysteresisError.TestItemStatus.ToString()),
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString, switchUnit),
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr,switchUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfIndicator.TestItemOfDataDifference.TestItemStatus.ToString()),
                currentTestData.UUTInfo.SubUUTType.DefaultName,
                GlobalParam.Instance.ClientVersion.ToString(),
                currentTestData.UUTInfo.ServiceCondition.ID.ToString()
            };
            string[] detailReportItemKeys = new string[]
            {
                TOLERANCE_OF_READING_STR,
                TEST_ITEM_OF_READING_ERROR,
                TOLERANCE_OF_READING_RESULT,
                TOLERANCE_OF_HYSTERESIS_STR,
                TEST_ITEM_OF_HYSTERESIS_ERROR,
                TOLERANCE_OF_HYSTERESIS_RESULT,
                TOLERANCE_OF_DIFFERENCE_STR,
                TEST_ITEM_OF_DIFFERENCE_ERROR,
                TOLERANCE_OF_DIFFERENCE_RESULT,
                TEST_ITEM_OF_UUT_TYPE,
                VERSION,
                UUT_SERVICECONDITION_ID,
            };
            string tmpStr = base.GetReport(record);
            // Base text "X" and detail "Y" give "X┋Y"; an empty or null base text gives "Y" alone.
            return (string.IsNullOrEmpty(tmpStr) == true) ? ConnectKeysandValues(detailReportItemKeys, detailReportItemValues) : tmpStr + "┋" + ConnectKeysandValues(detailReportItemKeys, detailReportItemValues);
        }

        #endregion
    }
}
