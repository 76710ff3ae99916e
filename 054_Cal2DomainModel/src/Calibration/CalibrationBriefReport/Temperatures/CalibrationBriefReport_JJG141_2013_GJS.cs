/*
 * Builds the brief report text for a precious-metal thermocouple record under JJG141-2013.
 * GetReport checks the record and its test data type, turns each test item into display text
 * through DefaultValue, pairs that text with the key at the same index, and appends the result to
 * the base class report. Status texts other than pass or fail become "/", and units are added only
 * to non-blank values.
 */
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Calibration.CalibrationBriefReport.Temperatures
{
    /// <summary>
    /// JJG141-2013 贵金属热电偶校准简报.
    /// </summary>
    internal class CalibrationBriefReport_JJG141_2013_GJS : CalibrationBriefReportBase
    {
        /// <summary>
        /// Keys of the report entries; each must sit at the same index in keys as its text does in
        /// values.
        /// </summary>
        public const string TEST_ITEM_OF_APPEARANCE_CHECK = "Appearance";
        public const string TEST_ITEM_OF_ElECTRODE_DIAMETER = "ElectrodeDiameter";
        public const string TEST_ITEM_OF_ElECTRODE_DIAMETER_VALUE = "ElectrodeDiameterValue";
        public const string TOLERANCE_OF_READING_STR = "TOfReadingE";
        public const string TEST_ITEM_OF_READING_ERROR = "MaxReadingE";
        public const string TOLERANCE_OF_READING_RESULT = "ReadingResult";
        public const string TOLERANCE_OF_HYSTERESIS_STR = "TOfHysteresisE";
        public const string TEST_ITEM_OF_HYSTERESIS_ERROR = "MaxHysteresisE";
        public const string TOLERANCE_OF_HYSTERESIS_RESULT = "HysteresisResult";
        public const string TOLERANCE_OF_DIFFERENCE_STR = "TOfDifferenceE";
        public const string TEST_ITEM_OF_DIFFERENCE_ERROR = "MaxDifferenceE";
        public const string TOLERANCE_OF_DIFFERENCE_RESULT = "DifferenceResult";
        public const string TEST_ITEM_OF_UUT_TYPE = "Type";

        /// <summary>
        /// Returns an empty string when the record is null or its test data is not
        /// JJG141_2013_TestData, so other record types yield no entries from this class.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null)
                return string.Empty;

            var testData = record.TestData as JJG141_2013_TestData;
            if (testData == null)
                return string.Empty;

            // The set-point unit goes on the tolerance and error texts; the electrode diameter
            // carries its own unit.
            string unit = testData.SetPointUnitString;
            string diameterUnit = testData.TestItemOfElectrodeDiameter.Unit;
            var indicator = testData.TestItemOfIndicator;

            // Fifteen entries in the order of keys below: 0 appearance status, 1 diameter status,
            // 2 to 4 reading tolerance, error and status, then hysteresis and data difference in
            // the same pattern, then type, version, service condition ID and last the diameter
            // value with its unit.
            string[] values =
            {
                DefaultValue.CheckItemStatus(testData.TestItemOfAppearanceCheck.TestItemStatus.ToString()),
                DefaultValue.CheckItemStatus(testData.TestItemOfElectrodeDiameter.TestItemStatus.ToString()),
                DefaultValue.SetUnit(indicator.TestItemOfReadingError.Tolerance.BindingString, unit),
                DefaultValue.SetUnit(indicator.TestItemOfReadingError.ErrorStr, unit),
                DefaultValue.CheckItemStatus(indicator.TestItemOfReadingError.TestItemStatus.ToString()),
                DefaultValue.SetUnit(indicator.TestItemOfHysteresisError.Tolerance.BindingString, unit),
                DefaultValue.SetUnit(indicator.TestItemOfHysteresisError.ErrorStr, unit),
                DefaultValue.CheckItemStatus(indicator.TestItemOfHysteresisError.TestItemStatus.ToString()),
                DefaultValue.SetUnit(indicator.TestItemOfDataDifference.Tolerance.BindingString, unit),
                DefaultValue.SetUnit(indicator.TestItemOfDataDifference.ErrorStr, unit),
                DefaultValue.CheckItemStatus(indicator.TestItemOfDataDifference.TestItemStatus.ToString()),
                testData.UUTInfo.SubUUTType.DefaultName,
                GlobalParam.Instance.ClientVersion.ToString(),
                testData.UUTInfo.ServiceCondition.ID.ToString(),
                DefaultValue.SetUnit(testData.TestItemOfElectrodeDiameter.Value, diameterUnit)
            };

            string[] keys =
            {
                TEST_ITEM_OF_APPEARANCE_CHECK,
                TEST_ITEM_OF_ElECTRODE_DIAMETER,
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
                TEST_ITEM_OF_ElECTRODE_DIAMETER_VALUE
            };

            string baseReport = base.GetReport(record);
            string report = ConnectKeysandValues(keys, values);
            // The "┋" separator is used only when the base gives text: base "A" and own pairs "B"
            // give "A┋B", while a null or empty base gives just "B".
            return string.IsNullOrEmpty(baseReport) ? report : baseReport + "┋" + report;
        }
    }
}
