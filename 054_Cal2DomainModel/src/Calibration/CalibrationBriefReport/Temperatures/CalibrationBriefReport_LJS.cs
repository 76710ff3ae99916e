/*
 * Builds the thermometer brief report text for four test data types: JJG351_1996, JJG368_2000,
 * JJF1637_2017 and JJF1262_2010. GetReport picks the method for the record's test data by its
 * ToString text, that method fills fifteen display texts in the order of the shared keys field,
 * and JoinWithBaseReport pairs them with keys and appends them to the base class report. Items a
 * procedure does not report are filled with "/", so every method still yields fifteen texts.
 */
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Calibration.CalibrationBriefReport.Temperatures
{
    /// <summary>
    /// 温度计校准简报(按检定规程区分).
    /// </summary>
    internal class CalibrationBriefReport_LJS : CalibrationBriefReportBase
    {
        /// <summary>
        /// These constants hold the same text as entries of the keys field, but keys lists its own
        /// literals, so editing a constant does not change the report keys.
        /// </summary>
        public const string TEST_ITEM_OF_APPEARANCE_CHECK = "Appearance";
        public const string TEST_ITEM_OF_INSULATION_RESISTANCE = "InsulationResistance";
        public const string TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE = "InsulationResistanceValue";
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
        /// Shared by all four report methods: each values array must have fifteen entries in this
        /// order, index 1 being the insulation resistance status and index 14 its value.
        /// </summary>
        private string[] keys = new string[]
        {
            "Appearance",
            "InsulationResistance",
            "TOfReadingE",
            "MaxReadingE",
            "ReadingResult",
            "TOfHysteresisE",
            "MaxHysteresisE",
            "HysteresisResult",
            "TOfDifferenceE",
            "MaxDifferenceE",
            "DifferenceResult",
            "Type",
            "Version",
            "ServiceConditionID",
            "InsulationResistanceValue"
        };

        /// <summary>
        /// Returns an empty string for a null record; otherwise tests the ToString text of the test
        /// data against each type name in turn, hands the record to the first matching method, and
        /// returns an empty string if none matches.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null)
                return string.Empty;

            // Contains matches substrings, so any test data text that includes one of these names
            // is routed to that method.
            string testDataName = record.TestData.ToString();
            if (testDataName.Contains("JJG351_1996_TestData"))
                return GetReportByJJG351(record);
            if (testDataName.Contains("JJG368_2000_TestData"))
                return GetReportByJJG368(record);
            if (testDataName.Contains("JJF1637_2017_TestData"))
                return GetReportByJJF1637(record);
            if (testDataName.Contains("JJF1262_2010_TestData"))
                return GetReportByJJF1262(record);

            return string.Empty;
        }

        /// <summary>
        /// Expects a non-null record, as GetReport ensures; returns an empty string when the test
        /// data is not JJG351_1996_TestData.
        /// </summary>
        public string GetReportByJJG351(CalibrationRecord record)
        {
            var testData = record.TestData as JJG351_1996_TestData;
            if (testData == null)
                return string.Empty;

            // Tolerance and error texts get the set-point unit only when they are not blank,
            // through DefaultValue.SetUnit.
            string unit = testData.SetPointUnitString;
            var indicator = testData.TestItemOfIndicator;
            // Index 1 (insulation status) and index 14 (insulation value) are "/" here; the
            // appearance status goes in as its own ToString text, without CheckItemStatus.
            string[] values =
            {
                testData.TestItemOfAppearanceCheck.TestItemStatus.ToString(),
                "/",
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
                "/"
            };

            return JoinWithBaseReport(record, values);
        }

        /// <summary>
        /// Same layout as GetReportByJJG351, for JJG368_2000_TestData; returns an empty string for
        /// any other test data.
        /// </summary>
        public string GetReportByJJG368(CalibrationRecord record)
        {
            var testData = record.TestData as JJG368_2000_TestData;
            if (testData == null)
                return string.Empty;

            string unit = testData.SetPointUnitString;
            var indicator = testData.TestItemOfIndicator;
            string[] values =
            {
                testData.TestItemOfAppearanceCheck.TestItemStatus.ToString(),
                "/",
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
                "/"
            };

            return JoinWithBaseReport(record, values);
        }

        /// <summary>
        /// Same layout again, for JJF1637_2017_TestData.
        /// </summary>
        public string GetReportByJJF1637(CalibrationRecord record)
        {
            var testData = record.TestData as JJF1637_2017_TestData;
            if (testData == null)
                return string.Empty;

            string unit = testData.SetPointUnitString;
            var indicator = testData.TestItemOfIndicator;
            string[] values =
            {
                testData.TestItemOfAppearanceCheck.TestItemStatus.ToString(),
                "/",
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
                "/"
            };

            return JoinWithBaseReport(record, values);
        }

        /// <summary>
        /// For JJF1262_2010_TestData, which reports insulation resistance in place of the
        /// appearance check.
        /// </summary>
        public string GetReportByJJF1262(CalibrationRecord record)
        {
            var testData = record.TestData as JJF1262_2010_TestData;
            if (testData == null)
                return string.Empty;

            // The insulation value uses the insulation item's own unit, not the set-point unit.
            string unit = testData.SetPointUnitString;
            string insulationUnit = testData.TestItemOfInsulationResistance.Unit;
            var indicator = testData.TestItemOfIndicator;
            // Index 0 (appearance) is "/" here, index 1 carries the insulation status text as is,
            // and index 14 the insulation value with its unit, so positions still match keys.
            string[] values =
            {
                "/",
                testData.TestItemOfInsulationResistance.TestItemStatus.ToString(),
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
                DefaultValue.SetUnit(testData.TestItemOfInsulationResistance.Value, insulationUnit)
            };

            return JoinWithBaseReport(record, values);
        }

        /// <summary>
        /// Pairs values with the shared keys field and appends them to the base report; base "A"
        /// and pairs "B" give "A┋B", and a null or empty base gives just "B".
        /// </summary>
        private string JoinWithBaseReport(CalibrationRecord record, string[] values)
        {
            string baseReport = base.GetReport(record);
            string report = ConnectKeysandValues(keys, values);
            return string.IsNullOrEmpty(baseReport) ? report : baseReport + "┋" + report;
        }
    }
}
