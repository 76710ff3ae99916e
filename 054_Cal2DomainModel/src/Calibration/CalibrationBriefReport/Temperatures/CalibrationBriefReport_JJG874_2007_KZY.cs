/*
 * Builds the brief report text for a record holding JJG874_2007_TestData, returning an empty
 * string for a null record or any other test data type. GetReport gathers the appearance,
 * insulation resistance, insulation strength and stability results. It adds the indicator's
 * reading, hysteresis and data difference tolerances, errors and results, and the switch's
 * set-point and differential gap results. These are paired by position with the key constants
 * declared here. When the base report for the same record is not empty, it is placed in front,
 * joined by "┋".
 */
using System;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
namespace Cal2.DomainModel.Calibration.CalibrationBriefReport.Temperatures
{
    class CalibrationBriefReport_JJG874_2007_KZY : CalibrationBriefReportBase
    {
        /// <summary>
        /// Key texts written into the report; the insulation strength and stability keys carry only
        /// pass/fail results, with no tolerance or error value beside them.
        /// </summary>
        public const string TEST_ITEM_OF_APPEARANCE_CHECK = "Appearance";  //外观检查

        public const string TEST_ITEM_OF_INSULATION_RESISTANCE = "InsulationResistance";  //绝缘电阻是否合格

        public const string TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE = "InsulationResistanceValue";  //绝缘电阻值

        public const string TEST_ITEM_OF_INSULATION_STRENGTH = "InsulationStrength";  //绝缘强度

        public const string TEST_ITEM_OF_STABILITY = "Stability";  //示值的稳定性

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
        
        /// <summary>
        /// Switch-part keys; their tolerance and error values share the set-point unit with the
        /// indicator results.
        /// </summary>
        public const string TOLERANCE_OF_SETPOINT = "TOfSetPoint";

        public const string TEST_ITEM_OF_SETPOINT_ERROR = "SetPointE";

        public const string TEST_ITEM_OF_SETPOINT_RESUTL = "SetPointResult";

        public const string TOLERANCE_OF_DIFFERENTAL_GAP = "TOfDifferentialGap";

        public const string TEST_ITEM_OF_DIFFERENTAL_GAP_ERROR = "DifferentialGapE";

        public const string TEST_ITEM_OF_DIFFERENTAL_GAP_RESUTL = "DifferentialGapResult";

        #region ICalibrationBreifReport 成员

        /// <summary>
        /// Returns empty text for a null record or test data of another type. Otherwise it returns
        /// the key/value detail, preceded by the base report and "┋" when that base report is not
        /// empty.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (null == record)
            {
                return string.Empty;
            }

            // A null TestData makes the as-cast yield null, so it also returns empty below.
            JJG874_2007_TestData currentTestData = record.TestData as JJG874_2007_TestData;
            if (null == currentTestData)
            {
                return string.Empty;
            }
            // The set-point unit is attached to every tolerance and error string; only the
            // insulation resistance value uses its own unit.
            string switchUnit = currentTestData.SetPointUnitString;
            string outputSignal = currentTestData.DUTOutputSingalUnitString;
            string insulationUnit = currentTestData.TestItemOfInsulationResistance.Unit;
            double insulationValue = currentTestData.TestItemOfInsulationResistance.Value;
            // Twenty-three values, each at the same index as its key below. Stability comes
            // fourth, right after the insulation resistance value, and insulation strength comes
            // right after the UUT type.
            string[] detailReportItemValues = new string[]
            { 
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfAppearanceCheck.TestItemStatus.ToString()),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfInsulationResistance.TestItemStatus.ToString()),
                DefaultValue.SetUnit(currentTestData.TestItemOfInsulationResistance.Value,insulationUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfStability.TestItemStatus.ToString()),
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
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfInsulationStrength.TestItemStatus.ToString()),
                GlobalParam.Instance.ClientVersion.ToString(),
                currentTestData.UUTInfo.ServiceCondition.ID.ToString(),
                DefaultValue.SetUnit(currentTestData.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString,switchUnit),
                DefaultValue.SetUnit(currentTestData.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr,switchUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfSwitch.TestItemOfSetPointError.TestItemStatus.ToString()),
                DefaultValue.SetUnit(currentTestData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString,switchUnit),
                DefaultValue.SetUnit(currentTestData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr,switchUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfSwitch.TestItemOfDifferentialGap.TestItemStatus.ToString()),
            };
            // Keys in the same order as the values; inserting an item in only one list shifts
            // every later value onto the wrong key.
            string[] detailReportItemKeys = new string[]
            {
                TEST_ITEM_OF_APPEARANCE_CHECK,
                TEST_ITEM_OF_INSULATION_RESISTANCE,
                TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE,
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
                TEST_ITEM_OF_UUT_TYPE,
                TEST_ITEM_OF_INSULATION_STRENGTH,                
                VERSION,
                UUT_SERVICECONDITION_ID,
                TOLERANCE_OF_SETPOINT,
                TEST_ITEM_OF_SETPOINT_ERROR,
                TEST_ITEM_OF_SETPOINT_RESUTL,
                TOLERANCE_OF_DIFFERENTAL_GAP,
                TEST_ITEM_OF_DIFFERENTAL_GAP_ERROR,
                TEST_ITEM_OF_DIFFERENTAL_GAP_RESUTL
            };
            // The base report is built from the same record after the detail arrays are ready.
            string tmpStr = base.GetReport(record);
            // Base text "X" and detail "Y" give "X┋Y"; an empty or null base text gives "Y" with
            // no separator.
            return (string.IsNullOrEmpty(tmpStr) == true) ? ConnectKeysandValues(detailReportItemKeys, detailReportItemValues) : tmpStr + "┋" + ConnectKeysandValues(detailReportItemKeys, detailReportItemValues);
        }

        #endregion
    }
}
