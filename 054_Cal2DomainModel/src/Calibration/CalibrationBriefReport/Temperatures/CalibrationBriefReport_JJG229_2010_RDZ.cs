/*
 * Builds the brief report text for a resistance thermometer record under JJG229-2010. GetReport
 * accepts only JJG229_2010_TestData, turns the appearance, insulation resistance (normal and
 * high), stability, indicator error and delta TCR items into display text through DefaultValue,
 * pairs each text with the key at the same index, and appends the pairs to the base class report
 * after a "┋". Unlike the other items, the delta TCR tolerance and value strings go in as they
 * are, with no unit and no "/" default.
 */
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Calibration.CalibrationBriefReport.Temperatures
{
    /// <summary>
    /// JJG229-2010 热电阻校准简报.
    /// </summary>
    internal class CalibrationBriefReport_JJG229_2010_RDZ : CalibrationBriefReportBase
    {
        public const string TEST_ITEM_OF_APPEARANCE_CHECK = "Appearance";
        public const string TEST_ITEM_OF_INSULATION_RESISTANCE = "InsulationResistance";
        public const string TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE = "InsulationResistanceValue";
        public const string TEST_ITEM_OF_INSULATION_RESISTANCE_HIGHT = "InsulationResistanceHight";
        public const string TEST_ITEM_OF_INSULATION_RESISTANCE_HIGHT_VALUE = "InsulationResistanceHightValue";
        public const string TEST_ITEM_OF_STABILITY = "Stability";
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
        /// DeltaTCResult carries the pass or fail status of the delta TCR item, DeltaTCRValue its
        /// TCR string.
        /// </summary>
        public const string TEST_ITEM_OF_DELTA_RESULT = "DeltaTCResult";
        public const string TEST_ITEM_OF_DELTA_VALUE = "DeltaTCRValue";
        public const string UP_TOLERANCE_OF_DELTA_TCR = "UpToleranceOfDeltaTCR";
        public const string DOWN_TOLERANCE_OF_DELTA_TCR = "DownToleranceOfDeltaTCR";

        /// <summary>
        /// Returns an empty string for a null record or for test data of any other type.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null)
                return string.Empty;

            var testData = record.TestData as JJG229_2010_TestData;
            if (testData == null)
                return string.Empty;

            // Each insulation item carries its own unit; the indicator error texts use the
            // set-point unit.
            string insulationUnit = testData.TestItemOfInsulationResistance.Unit;
            string insulationHighUnit = testData.TestItemOfInsulationResistance_High.Unit;
            string unit = testData.SetPointUnitString;
            var indicator = testData.TestItemOfIndicator;

            // Twenty-two entries matching keys index by index: statuses of appearance, insulation,
            // high insulation and stability (0 to 3); tolerance, error and status for reading,
            // hysteresis and data difference (4 to 12); delta TCR status and its upper and lower
            // tolerance (13 to 15); type, version and service condition ID (16 to 18); then the
            // TCR value and both insulation values with units (19 to 21).
            string[] values =
            {
                DefaultValue.CheckItemStatus(testData.TestItemOfAppearanceCheck.TestItemStatus.ToString()),
                DefaultValue.CheckItemStatus(testData.TestItemOfInsulationResistance.TestItemStatus.ToString()),
                DefaultValue.CheckItemStatus(testData.TestItemOfInsulationResistance_High.TestItemStatus.ToString()),
                DefaultValue.CheckItemStatus(testData.TestItemOfStability.TestItemStatus.ToString()),
                DefaultValue.SetUnit(indicator.TestItemOfReadingError.Tolerance.BindingString, unit),
                DefaultValue.SetUnit(indicator.TestItemOfReadingError.ErrorStr, unit),
                DefaultValue.CheckItemStatus(indicator.TestItemOfReadingError.TestItemStatus.ToString()),
                DefaultValue.SetUnit(indicator.TestItemOfHysteresisError.Tolerance.BindingString, unit),
                DefaultValue.SetUnit(indicator.TestItemOfHysteresisError.ErrorStr, unit),
                DefaultValue.CheckItemStatus(indicator.TestItemOfHysteresisError.TestItemStatus.ToString()),
                DefaultValue.SetUnit(indicator.TestItemOfDataDifference.Tolerance.BindingString, unit),
                DefaultValue.SetUnit(indicator.TestItemOfDataDifference.ErrorStr, unit),
                DefaultValue.CheckItemStatus(indicator.TestItemOfDataDifference.TestItemStatus.ToString()),
                DefaultValue.CheckItemStatus(indicator.TestItemOfDeltaTCR.TestItemStatus.ToString()),
                indicator.TestItemOfDeltaTCR.UpToleranceOfDeltaTCRStr,
                indicator.TestItemOfDeltaTCR.DownToleranceOfDeltaTCRStr,
                testData.UUTInfo.SubUUTType.DefaultName,
                GlobalParam.Instance.ClientVersion.ToString(),
                testData.UUTInfo.ServiceCondition.ID.ToString(),
                indicator.TestItemOfDeltaTCR.TCRStr,
                DefaultValue.SetUnit(testData.TestItemOfInsulationResistance.Value, insulationUnit),
                DefaultValue.SetUnit(testData.TestItemOfInsulationResistance_High.Value, insulationHighUnit)
            };

            // Keep this list and values the same length and order; a key inserted here without its
            // text at the same position misaligns every pair after it.
            string[] keys =
            {
                TEST_ITEM_OF_APPEARANCE_CHECK,
                TEST_ITEM_OF_INSULATION_RESISTANCE,
                TEST_ITEM_OF_INSULATION_RESISTANCE_HIGHT,
                TEST_ITEM_OF_STABILITY,
                TOLERANCE_OF_READING_STR,
                TEST_ITEM_OF_READING_ERROR,
                TOLERANCE_OF_READING_RESULT,
                TOLERANCE_OF_HYSTERESIS_STR,
                TEST_ITEM_OF_HYSTERESIS_ERROR,
                TOLERANCE_OF_HYSTERESIS_RESULT,
                TOLERANCE_OF_DIFFERENCE_STR,
                TEST_ITEM_OF_DIFFERENCE_ERROR,
                TOLERANCE_OF_DIFFERENCE_RESULT,
                TEST_ITEM_OF_DELTA_RESULT,
                UP_TOLERANCE_OF_DELTA_TCR,
                DOWN_TOLERANCE_OF_DELTA_TCR,
                TEST_ITEM_OF_UUT_TYPE,
                VERSION,
                UUT_SERVICECONDITION_ID,
                TEST_ITEM_OF_DELTA_VALUE,
                TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE,
                TEST_ITEM_OF_INSULATION_RESISTANCE_HIGHT_VALUE
            };

            // Base report first; when it is null or empty the separator is left out and the result
            // is only this class's pairs.
            string baseReport = base.GetReport(record);
            string report = ConnectKeysandValues(keys, values);
            return string.IsNullOrEmpty(baseReport) ? report : baseReport + "┋" + report;
        }
    }
}
