/*
 * Builds the brief report text for a calibration record whose test data is JJG310_2002_TestData or
 * JJF1909_2021_TestData, and returns an empty string for anything else. For either type, GetReport
 * reads several groups of results: appearance, insulation resistance, the indicator's reading,
 * hysteresis and data difference items, and the switch's set-point and differential gap items. It
 * formats them through DefaultValue helpers and pairs them by position with the key constants
 * declared in the class. The base class report for the same record is fetched last and, when it is
 * not empty, placed in front of this detail with a "┋" separator. The client version comes from
 * the GlobalParam.Instance singleton rather than from the record.
 */
using System;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
namespace Cal2.DomainModel.Calibration.CalibrationBriefReport.Temperatures
{
    /// <summary>
    /// Declares no fields of its own besides the key constants, so each GetReport call works only
    /// from the record it is given and what the base class supplies.
    /// </summary>
    class CalibrationBriefReport_JJG310_2002_YLSWDJ : CalibrationBriefReportBase
    {
        /// <summary>
        /// Each constant below is the key text written into the report beside its value; changing
        /// the string changes what anything reading the report must look up, not only the name used
        /// in code.
        /// </summary>
        public const string TEST_ITEM_OF_APPEARANCE_CHECK = "Appearance";  //外观检查
        public const string TOLERANCE_OF_READING_STR = "TOfReadingE";  //示值误差量值
        public const string TEST_ITEM_OF_READING_ERROR = "MaxReadingE";  //示值误差
        public const string TOLERANCE_OF_READING_RESULT = "ReadingResult";  //示值误差结果
        /// <summary>
        /// Unlike the reading and difference tolerance keys, this one has no "TOf" prefix, so
        /// anything reading the report finds the hysteresis tolerance under exactly "HysteresisE".
        /// </summary>
        public const string TOLERANCE_OF_HYSTERESIS_STR = "HysteresisE";  //回程误差量值

        public const string TEST_ITEM_OF_HYSTERESIS_ERROR = "MaxHysteresisE";  //回程误差

        public const string TOLERANCE_OF_HYSTERESIS_RESULT = "HysteresisResult";  //回程误差结果

        public const string TOLERANCE_OF_DIFFERENCE_STR = "TOfDifferenceE";  //数总量值

        public const string TEST_ITEM_OF_DIFFERENCE_ERROR = "MaxDifferenceE";  //数总

        public const string TOLERANCE_OF_DIFFERENCE_RESULT = "DifferenceResult";  //数总结果

        public const string TEST_ITEM_OF_INSULATION_RESISTANCE = "InsulationResistance";  //绝缘电阻是否合格

        public const string TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE = "InsulationResistanceValue";  //绝缘电阻值

        public const string TEST_ITEM_OF_UUT_TYPE = "Type";  //型号

        /// <summary>
        /// These keys label results of the switch part of the test data; their tolerance and error
        /// values carry the same set-point unit as the indicator results.
        /// </summary>
        public const string TOLERANCE_OF_SETPOINT = "TOfSetPoint";

        public const string TEST_ITEM_OF_SETPOINT_ERROR = "SetPointE";

        public const string TEST_ITEM_OF_SETPOINT_RESUTL = "SetPointResult";

        public const string TOLERANCE_OF_DIFFERENTAL_GAP = "TOfDifferentialGap";

        public const string TEST_ITEM_OF_DIFFERENTAL_GAP_ERROR = "DifferentialGapE";

        public const string TEST_ITEM_OF_DIFFERENTAL_GAP_RESUTL = "DifferentialGapResult";
        #region ICalibrationBreifReport 成员

        /// <summary>
        /// Returns empty text when the record or its test data is null or the test data is neither
        /// supported type. Otherwise it returns the key/value detail, preceded by the base report
        /// and "┋" when that base report is not empty.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            // A null TestData returns here; it would otherwise fail both is tests below and reach
            // the final else, which gives the same empty result.
            if (null == record || null == record.TestData)
            {
                return string.Empty;
            }
            else if (record.TestData is JJG310_2002_TestData)
            {
                JJG310_2002_TestData currentTestData = record.TestData as JJG310_2002_TestData;
                if (null == currentTestData)
                {
                    return string.Empty;
                }
                // The insulation resistance value is the only entry formatted with its own unit;
                // every tolerance and error string in the indicator and switch groups uses the
                // set-point unit read next.
                string insulationUnit = currentTestData.TestItemOfInsulationResistance.Unit;
                string switchUnit = currentTestData.SetPointUnitString;
                // Values are listed in report order, and the entry at each index must describe the
                // key at the same index in detailReportItemKeys. An entry added, removed or moved
                // here must be mirrored there, or every later value lands under the wrong key.
                // Pass/fail entries go through CheckItemStatus with the status enum's ToString
                // text, while tolerance and error strings go through SetUnit with a unit.
                string[] detailReportItemValues = new string[]
            { 
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfAppearanceCheck.TestItemStatus.ToString()),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfInsulationResistance.TestItemStatus.ToString()),
                DefaultValue.SetUnit(currentTestData.TestItemOfInsulationResistance.Value,insulationUnit),
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString,switchUnit),
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr,switchUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfIndicator.TestItemOfReadingError.TestItemStatus.ToString()),
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString,switchUnit),
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr,switchUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfIndicator.TestItemOfHysteresisError.TestItemStatus.ToString()),
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString,switchUnit),
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr,switchUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfIndicator.TestItemOfDataDifference.TestItemStatus.ToString()),
                currentTestData.UUTInfo.SubUUTType.DefaultName,
                GlobalParam.Instance.ClientVersion.ToString(),
                currentTestData.UUTInfo.ServiceCondition.ID.ToString(),
                DefaultValue.SetUnit(currentTestData.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString,switchUnit),
                DefaultValue.SetUnit(currentTestData.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr,switchUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfSwitch.TestItemOfSetPointError.TestItemStatus.ToString()),
                DefaultValue.SetUnit(currentTestData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString,switchUnit),
                DefaultValue.SetUnit(currentTestData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr,switchUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfSwitch.TestItemOfDifferentialGap.TestItemStatus.ToString()),
            };
                // Twenty-one keys, matching the twenty-one values above one for one; VERSION and
                // UUT_SERVICECONDITION_ID are not declared in this class and are inherited from
                // CalibrationBriefReportBase.
                string[] detailReportItemKeys = new string[]
            {
                TEST_ITEM_OF_APPEARANCE_CHECK,
                TEST_ITEM_OF_INSULATION_RESISTANCE,
                TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE,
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
                TOLERANCE_OF_SETPOINT,
                TEST_ITEM_OF_SETPOINT_ERROR,
                TEST_ITEM_OF_SETPOINT_RESUTL,
                TOLERANCE_OF_DIFFERENTAL_GAP,
                TEST_ITEM_OF_DIFFERENTAL_GAP_ERROR,
                TEST_ITEM_OF_DIFFERENTAL_GAP_RESUTL
            };
                // The base report is built from the same record after both arrays are ready; what
                // it contains is decided by the base class.
                string tmpStr = base.GetReport(record);
                // With base text "X" and detail text "Y" the result is "X┋Y"; with a null or empty
                // base text it is just "Y", so no leading separator appears.
                return (string.IsNullOrEmpty(tmpStr) == true) ? ConnectKeysandValues(detailReportItemKeys, detailReportItemValues) : tmpStr + "┋" + ConnectKeysandValues(detailReportItemKeys, detailReportItemValues);
            }
            else if (record.TestData is JJF1909_2021_TestData)
            {
                // Uses the same layout and the same twenty-one keys as the JJG310 branch, so the
                // report format does not depend on which of the two standards produced the data.
                JJF1909_2021_TestData currentTestData = record.TestData as JJF1909_2021_TestData;
                if (null == currentTestData)
                {
                    return string.Empty;
                }
                // As in the other branch, insulation gets its own unit and everything else shares
                // the set-point unit.
                string insulationUnit = currentTestData.TestItemOfInsulationResistance.Unit;
                string switchUnit = currentTestData.SetPointUnitString;
                // This list differs from the JJG310 branch only in one helper. The reading error,
                // data difference, set-point error and differential gap tolerance and error
                // strings go through SetEmptyDefaultValue with the unit. The hysteresis strings
                // still go through SetUnit.
                string[] detailReportItemValues = new string[]
            { 
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfAppearanceCheck.TestItemStatus.ToString()),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfInsulationResistance.TestItemStatus.ToString()),
                DefaultValue.SetUnit(currentTestData.TestItemOfInsulationResistance.Value,insulationUnit),
                DefaultValue.SetEmptyDefaultValue(currentTestData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString,switchUnit),
                DefaultValue.SetEmptyDefaultValue(currentTestData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr,switchUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfIndicator.TestItemOfReadingError.TestItemStatus.ToString()),
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString,switchUnit),
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr,switchUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfIndicator.TestItemOfHysteresisError.TestItemStatus.ToString()),
                DefaultValue.SetEmptyDefaultValue(currentTestData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString,switchUnit),
                DefaultValue.SetEmptyDefaultValue(currentTestData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr,switchUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfIndicator.TestItemOfDataDifference.TestItemStatus.ToString()),
                currentTestData.UUTInfo.SubUUTType.DefaultName,
                GlobalParam.Instance.ClientVersion.ToString(),
                currentTestData.UUTInfo.ServiceCondition.ID.ToString(),
                DefaultValue.SetEmptyDefaultValue(currentTestData.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString,switchUnit),
                DefaultValue.SetEmptyDefaultValue(currentTestData.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr,switchUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfSwitch.TestItemOfSetPointError.TestItemStatus.ToString()),
                DefaultValue.SetEmptyDefaultValue(currentTestData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString,switchUnit),
                DefaultValue.SetEmptyDefaultValue(currentTestData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr,switchUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfSwitch.TestItemOfDifferentialGap.TestItemStatus.ToString()),
            };
                // This list is identical to the JJG310 key list; whenever either branch's values
                // change, each key list must stay in step with its own value array.
                string[] detailReportItemKeys = new string[]
            {
                TEST_ITEM_OF_APPEARANCE_CHECK,
                TEST_ITEM_OF_INSULATION_RESISTANCE,
                TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE,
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
                TOLERANCE_OF_SETPOINT,
                TEST_ITEM_OF_SETPOINT_ERROR,
                TEST_ITEM_OF_SETPOINT_RESUTL,
                TOLERANCE_OF_DIFFERENTAL_GAP,
                TEST_ITEM_OF_DIFFERENTAL_GAP_ERROR,
                TEST_ITEM_OF_DIFFERENTAL_GAP_RESUTL
            };
                string tmpStr = base.GetReport(record);
                // The strings are joined exactly as in the JJG310 branch: base text, "┋", then
                // detail, or the detail alone when the base text is empty.
                return (string.IsNullOrEmpty(tmpStr) == true) ? ConnectKeysandValues(detailReportItemKeys, detailReportItemValues) : tmpStr + "┋" + ConnectKeysandValues(detailReportItemKeys, detailReportItemValues);
            }
            else
            {
                // Any other test data type yields an empty report, base part included, because
                // base.GetReport is not called on this path.
                return string.Empty;
            }
        }

        #endregion
    }
}
