/*
 * Builds a short report string from a calibration record, with one class for each type of pressure
 * instrument and test procedure. Each class overrides GetReport. It casts the record's TestData to
 * the test-data type it expects and fills two arrays of equal length: key names and the matching
 * result strings, paired by position. It hands both arrays to the base class helper
 * ConnectKeysandValues. The base class report for the same record is placed in front, joined by
 * the "┋" character when it is not empty. Some classes read the record's
 * UUTConfiguration.StandardType to choose between a JJG test-data type and an ISO17025 test-data
 * type. A null record, or test data of the wrong type, gives an empty string.
 */
using System;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Calibration.CalibrationBriefReport
{
    /// <summary>
    /// 真空压力计（JJG 1107-2015）
    /// </summary>
    public  class CalibrationBriefReport_JJG1107_2015_KZQ : CalibrationBriefReportBase
    {
        /// <summary>
        /// Returns the base report followed by 32 key/value pairs from the JJG 1107-2015 test data.
        /// It returns an empty string when the record or its typed test data is missing.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            // The test data is read through record, so a null record must stop here before any
            // member access.
            if (record == null) return string.Empty;
            // The "as" cast gives null when TestData is some other type. The method then returns
            // empty before base.GetReport runs, so even the base report is left out in that case.
            JJG1107_2015_TestData testData = record.TestData as JJG1107_2015_TestData;
            if (testData == null) return string.Empty;

            // There are 32 keys, one for each of the 32 entries in values below. Key i labels
            // value i, so an entry added, removed or moved in one array has to be made at the same
            // index in the other.
            string[] keys = {"Appearance","ZeroShift","ReadingE","HysteresisE",
                             "Stability","ControlStability","OverUnderShoot","StableDurationTime",
                             "ControlResponseTime","TestFuncTestResult","ControlFuncTestResult","MaxReadingE",
                             "TOfReading","MaxHysteresisE","TOfHysteresisE",
                             "InsulationResistance","InsulationResistanceValue","InsulationStrength",
                             "Tightness","MaxZeroShiftValueE","TOfZeroShiftValue","StabilityFinalValueE","TOfStability",
                             "MaxOverUnderShoot","MaxOverUnderShootPercent","TOfOverUnderShoot","MaxControlStability",
                             "TOfControlStability","MaxControlResponseTime","TOfControlResponseTimeShow","MinStableDurationTime","StableDurationTimeResult"};

            // Test-item results become text through ToString, while the measured and tolerance
            // entries are already strings and go in as they are. For example, index 11 pairs
            // "MaxReadingE" with MaxReadingErrorStr, and index 12 pairs "TOfReading" with
            // ToleranceOfReadingStr.
            string[] values = {testData.TestItemOfAppearanceCheck.ToString(), 
                               testData.TestItemOfZeroShift.ToString(),
                               testData.TestItemOfReadingError.ToString(), 
                               testData.TestItemOfHysteresisError.ToString(),
                               testData.TestItemOfStability.ToString(),               
                               testData.TestItemOfControlStability.ToString(), 
                               testData.TestItemOfOverUnderShoot.ToString(), 
                               testData.TestItemOfStableDurationTime.ToString(),
                               testData.TestItemOfControlResponseTime.ToString(),   
                               testData.TestFuncTestResult.ToString(), 
                               testData.ControlFuncTestResult.ToString(), 
                               testData.MaxReadingErrorStr, 
                               testData.ToleranceOfReadingStr,
                               testData.MaxHysteresisErrorStr, 
                               testData.ToleranceOfHysteresisErrorStr,  
                               testData.TestItemOfInsulationResistance.ToString(), 
                               testData.InsulationResistanceValueString,                            
                               testData.TestItemOfInsulationStrength.ToString(),
                               testData.TestItemOfTightness.ToString(),testData.MaxZeroShiftValueErrorStr, 
                               testData.ToleranceOfZeroShiftValueStr,
                               testData.StabilityFinalValueErrorStr, 
                               testData.ToleranceOfStabilityStr,
                               testData.MaxOverUnderShootString,
                               testData.MaxOverUnderShootPercentString,                              
                               testData.ToleranceOfOverUnderShootStr, 
                               testData.MaxControlStabilityString, 
                               testData.ToleranceOfControlStabilityStr,                              
                               testData.MaxControlResponseTimeString,
                               testData.ToleranceOfControlResponseTimeShowStr,
                               testData.MinStableDurationTimeString,
                               testData.StableDurationTimeResultString                            
            };

            // The base report is fetched after the typed test data has been checked, so this
            // class's pairs always come after it in the result.
            string report = base.GetReport(record);
            // If the base report is null or empty, the result is only this class's joined pairs.
            // Otherwise the two parts are joined with "┋". With a base report "A" and joined pairs
            // "B", the result is "A┋B". With a base report of "" it is just "B".
            return String.IsNullOrEmpty(report) ? ConnectKeysandValues(keys, values) : report + "┋" + ConnectKeysandValues(keys, values);
        }
    }

    /// <summary>
    /// 新智能压力计（JJG 193-2007）
    /// </summary>
    public class CalibrationBriefReport_JJG193_2007_JCB : CalibrationBriefReportBase
    {
        /// <summary>
        /// Returns the base report followed by 25 pairs from the JJG 193-2007 test data, or empty
        /// for a null record or the wrong test-data type.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null) return string.Empty;

            // A failed cast returns empty without any base report.
            JJG193_2007_TestData testData = record.TestData as JJG193_2007_TestData;
            if (testData == null) return string.Empty;

            // There are 25 keys. The first 9 label the test-item results. After that, each
            // measured quantity takes four keys in a row: a "C_" tolerance and maximum taken from
            // the "Common" properties, then the plain tolerance and maximum. For example,
            // "C_Reading" and "C_MaxReadingE" come right before "TOfReading" and "MaxReadingE".
            string[] keys = {"Appearance","ZeroE","IndicatorSmothness","DoublePipeConnectivity", "VibrationDurability", 
                               "ReadingE", "HysteresisE", "TappedChanges", "TwoPointerReadingE", "C_Reading",
                               "C_MaxReadingE", "TOfReading","MaxReadingE", "C_TOfHysteresisE",
                               "C_MaxHysteresisE", "TOfHysteresisE", "MaxHysteresisE", "C_TOfTappedChanges", "C_MaxTappedChanges",
                               "TOfTappedChanges", "MaxTappedChanges", "C_TOfTwoPointerReading", "C_MaxTwoPointerReadingE", "TOfTwoPointerReading",
                               "MaxTwoPointerReadingE"
                            };

            // The values follow the key order exactly. Index 9 is ToleranceOfReadingCommonStr,
            // which pairs with "C_Reading", and index 24 is MaxTwoPointerReadingErrorStr, which
            // pairs with "MaxTwoPointerReadingE".
            string[] values = {testData.TestItemOfAppearanceCheck.ToString(), testData.TestItemOfIsPassZeroError.ToString(),
                               testData.TestItemOfIndicatorSmothness.ToString(), testData.TestItemOfDoublePipeConnectivity.ToString(), testData.TestItemOfVibrationDurability.ToString(),
                               testData.TestItemOfReadingError.ToString(), testData.TestItemOfHysteresisError.ToString(), testData.TestItemOfTappedChanges.ToString(),
                               testData.TestItemOfTwoPointerReadingError.ToString(), testData.ToleranceOfReadingCommonStr, testData.MaxReadingErrorCommonStr, testData.ToleranceOfReadingStr,  
                               testData.MaxReadingErrorStr,testData.ToleranceOfHysteresisErrorCommonStr, testData.MaxHysteresisErrorCommonStr, testData.ToleranceOfHysteresisErrorStr, 
                               testData.MaxHysteresisErrorStr, testData.ToleranceOfTappedChangesCommonStr, testData.MaxTappedChangesCommonStr, testData.ToleranceOfTappedChangesStr, 
                               testData.MaxTappedChangesStr, testData.ToleranceOfTwoPointerReadingCommonStr, testData.MaxTwoPointerReadingErrorCommonStr, testData.ToleranceOfTwoPointerReadingStr,
                               testData.MaxTwoPointerReadingErrorStr
            };

            string report = base.GetReport(record);
            // Same joining rule as elsewhere: when the base report has text, it goes first,
            // separated by "┋".
            return String.IsNullOrEmpty(report) ? ConnectKeysandValues(keys, values) : report + "┋" + ConnectKeysandValues(keys, values);
        }
    }

    /// <summary>
    /// 标准数字压力计 (一等标准)
    /// </summary>
    public class CalibrationBriefReport_JJG23_1989_IPZ : CalibrationBriefReportBase
    {
        /// <summary>
        /// Picks the test-data type from the record's standard type. JJG records read
        /// JJG23_1989_TestData, and every other standard type reads ISO17025_IPConverter_TestData.
        /// A null record or a failed cast gives an empty string.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            // Checking for null here comes before the UUTConfiguration access on the next branch.
            if (record == null) return string.Empty;
            else if (record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                // Only JJG23_1989_TestData is accepted in the JJG branch. Any other TestData type
                // returns empty, even if the base report would have had content.
                JJG23_1989_TestData testData = record.TestData as JJG23_1989_TestData;
                if (testData == null) return string.Empty;

                // There are 10 keys. The trailing comma is allowed in a C# array initializer and
                // adds no element, so the count still matches the 10 values.
                string[] keys = {"Appearance","InsulationResistance","ReadingE","HysteresisE", "AirPressureChange", 
                               "MaxReadingE","TOfReading","MaxHysteresisE", "TOfHysteresisE","InsulationResistanceValue",   
                };

                // InsulationResistanceValue is turned into text with ToString, not taken from a
                // preformatted string property. Index 9 pairs it with "InsulationResistanceValue".
                string[] values = {testData.TestItemOfAppearanceCheck.ToString(), testData.TestItemOfInsulationResistance.ToString(),
                               testData.TestItemOfReadingError.ToString(), testData.TestItemOfHysteresisError.ToString(), testData.TestItemOfAirPressureChange.ToString(),
                               testData.MaxReadingErrorStr, testData.ToleranceOfReadingStr, testData.MaxHysteresisErrorStr, 
                               testData.ToleranceOfHysteresisErrorStr, testData.InsulationResistanceValue.ToString(),
                            };

                string report = base.GetReport(record);
                return String.IsNullOrEmpty(report) ? ConnectKeysandValues(keys, values) : report + "┋" + ConnectKeysandValues(keys, values);
            }
            else
            {
                // This branch handles every StandardType other than JJG, so any further standard
                // type would also expect ISO17025_IPConverter_TestData here.
                ISO17025_IPConverter_TestData testData = record.TestData as ISO17025_IPConverter_TestData;
                if (testData == null) return string.Empty;
                // There are 5 keys. The "P" suffix marks the percent forms: "MaxReadingEP" pairs
                // with MaxReadingErrorPercentStr and "MaxHysteresisEP" pairs with
                // MaxHysteresisErrorPercentStr.
                string[] keys = {"ReadingE", "MaxReadingE","MaxHysteresisE", "MaxReadingEP", "MaxHysteresisEP",  
                            };

                string[] values = {testData.TestItemOfReadingError.ToString(),testData.MaxReadingErrorStr, testData.MaxHysteresisErrorStr,
                               testData.MaxReadingErrorPercentStr, testData.MaxHysteresisErrorPercentStr
                           };

                string report = base.GetReport(record);
                return String.IsNullOrEmpty(report) ? ConnectKeysandValues(keys, values) : report + "┋" + ConnectKeysandValues(keys, values);
            }
        }
    }

    /// <summary>
    /// 血压计(静态压力法) （JJG 270-2008）
    /// </summary>
    public class CalibrationBriefReport_JJG270_2008_XYJ : CalibrationBriefReportBase
    {
        /// <summary>
        /// Returns the base report followed by 8 pairs from the JJG 270-2008 test data, or empty
        /// when the record or its typed data is missing.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null) return string.Empty;

            JJG270_2008_TestData testData = record.TestData as JJG270_2008_TestData;
            if (testData == null) return string.Empty;

            // There are 8 keys. Six test-item results come first, then "TOfReading" before
            // "MaxReadingE", which matches the tolerance-then-maximum order of the last two
            // values.
            string[] keys = {"Appearance","ZeroE","Sensitivity","Leakproofness", "ReadingE", "IndicatorSmothness", "TOfReading","MaxReadingE",  
            };
            string[] values = {testData.TestItemOfAppearanceCheck.ToString(), testData.TestItemOfIsPassZeroError.ToString(),
                               testData.TestItemOfSensitivity.ToString(), testData.TestItemOfLeakproofness.ToString(), testData.TestItemOfReadingError.ToString(),testData.TestItemOfIndicatorSmothness.ToString(), 
                               testData.ToleranceOfReadingStr, testData.MaxReadingErrorStr                            
            };

            string report = base.GetReport(record);
            return String.IsNullOrEmpty(report) ? ConnectKeysandValues(keys, values) : report + "┋" + ConnectKeysandValues(keys, values);
        }
    }


    /// <summary>
    /// M1	气压表（JJG g 272-2007）
    /// </summary>
    public class CalibrationBriefReport_JJG272_2007_AneroidBarometer : CalibrationBriefReportBase
    {
        /// <summary>
        /// Returns the base report followed by 7 pairs from the JJG 272-2007 test data, or empty
        /// when the record or its typed data is missing.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null) return string.Empty;

            JJG272_2007_TestData testData = record.TestData as JJG272_2007_TestData;
            if (testData == null) return string.Empty;

            // The five "TI_" keys label test-item results, and the two "V_" keys label the
            // temperature coefficient and supplementary correction value strings at indexes 5 and
            // 6.
            string[] keys = {"TI_Appearance","TI_Other","TI_TCoefficient","TI_BarometricE","TI_SuppCorrV", "V_TCoefficient", "V_SuppCorrV"};
            string[] values = {testData.TestItemOfAppearanceCheck.ToString(), testData.TestItemOfOtherCheck.ToString(), testData.TestItemOfTemperatureCoefficient.ToString(),
                               testData.TestItemOfBarometricError.ToString(), testData.TestItemOfSupplementaryCorrectionValue.ToString(), testData.TemperatureCoefficientString.ToString(), testData.SupplementaryCorrectionValueString.ToString()
                            };

            string report = base.GetReport(record);
            return String.IsNullOrEmpty(report) ? ConnectKeysandValues(keys, values) : report + "┋" + ConnectKeysandValues(keys, values);
        }
    }

    /// <summary>
    /// 活塞式压力计（JJG 49-2013）
    /// </summary>
    public class CalibrationBriefReport_JJG49_2013_JMB : CalibrationBriefReportBase
    {
        /// <summary>
        /// Returns the base report followed by 15 pairs from the JJG 49-2013 test data, or empty
        /// when the record or its typed data is missing.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null) return string.Empty;

            JJG49_2013_TestData testData = record.TestData as JJG49_2013_TestData;
            if (testData == null) return string.Empty;

            // There are 15 keys: 7 test-item results, then four tolerance/maximum pairs for
            // reading, hysteresis, tapped changes and non-linear error. The values repeat that
            // order, for example "TOfNonLinearE" with ToleranceOfNonLinearErrorStr at index 13.
            string[] keys = {"Appearance","ZeroE","ReadingE","HysteresisE", "TappedChanges", "IndicatorSmothness", 
                               "NonLinear","TOfReading","MaxReadingE","TOfHysteresisE","MaxHysteresisE",   
                               "TOfTappedChanges","MaxTappedChanges", "TOfNonLinearE", "MaxNonLinearE"
                           };
            string[] values = {testData.TestItemOfAppearanceCheck.ToString(), testData.TestItemOfIsPassZeroError.ToString(),
                               testData.TestItemOfReadingError.ToString(), testData.TestItemOfHysteresisError.ToString(), testData.TestItemOfTappedChanges.ToString(),
                               testData.TestItemOfIndicatorSmothness.ToString(), testData.TestItemOfNonLinear.ToString(),testData.ToleranceOfReadingStr, testData.MaxReadingErrorStr,
                               testData.ToleranceOfHysteresisErrorStr, testData.MaxHysteresisErrorStr, testData.ToleranceOfTappedChangesStr, testData.MaxTappedChangesStr, 
                               testData.ToleranceOfNonLinearErrorStr, testData.MaxNonLinearErrorStr                            
            };

            string report = base.GetReport(record);
            return String.IsNullOrEmpty(report) ? ConnectKeysandValues(keys, values) : report + "┋" + ConnectKeysandValues(keys, values);
        }
    }

    /// <summary>
    /// 电接点（弹簧管）压力表（jjg 52-2013）
    /// </summary>
    public class CalibrationBriefReport_JJG52_2013_ElectricContactPressureGauge : CalibrationBriefReportBase
    {
        /// <summary>
        /// Returns the base report followed by 21 pairs from the JJG 52-2013 test data, or empty
        /// when the record or its typed data is missing.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null) return string.Empty;

            // JJG52_2013_TestIemData is used as spelled. The JJG branch of
            // CalibrationBriefReport_JJG52_2013_PTB casts to the same type.
            JJG52_2013_TestIemData testData = record.TestData as JJG52_2013_TestIemData;
            if (testData == null) return string.Empty;

            // There are 21 keys. The "E_" keys cover the electric contact entries: index 6 is the
            // electric contact reading test item, and indexes 16 to 19 are the set point deviation
            // and differential gap tolerance/maximum pairs. The last key takes
            // InsulationResistanceValue through ToString.
            string[] keys = { "Appearance","ZeroE","ReadingE","HysteresisE","TappedChanges","IndicatorSmothness",
                               "E_ReadingE","InsulationResistance","InsulationStrength","OtherCheck","TOfReading",
                               "MaxReadingE","TOfTappedChanges","MaxTappedChanges", "TOfHysteresisE","MaxHysteresisE", 
                               "E_TOfSetPointDeviation","E_MaxSetPointDeviation","E_TOfDifferentialGap",
                               "E_MaxDifferentialGap","InsulationResistanceValue"
                            };

            string[] values = {testData.TestItemOfAppearanceCheck.ToString(), testData.TestItemOfIsPassZeroError.ToString(),
                               testData.TestItemOfReadingError.ToString(), testData.TestItemOfHysteresisError.ToString(), testData.TestItemOfTappedChanges.ToString(), testData.TestItemOfIndicatorSmothness.ToString(),
                               testData.TestItemOfElectricContactReadingError.ToString(), testData.TestItemOfInsulationResistance.ToString(), testData.TestItemOfInsulationStrength.ToString(),
                               testData.TestItemOfOtherCheck.ToString(), testData.ToleranceOfReadingStr,testData.MaxReadingErrorStr,testData.ToleranceOfTappedChangesStr,
                               testData.MaxTappedChangesStr,testData.ToleranceOfHysteresisErrorStr, testData.MaxHysteresisErrorStr,testData.ToleranceOfElectricContactSetPointDeviationStr,
                               testData.MaxElectricContactSetPointDeviationStr, testData.ToleranceOfElectricContactDifferentialGapStr, testData.MaxElectricContactDifferentialGapStr,                               
                               testData.InsulationResistanceValue.ToString(),
            };

            string report = base.GetReport(record);
            return String.IsNullOrEmpty(report) ? ConnectKeysandValues(keys, values) : report + "┋" + ConnectKeysandValues(keys, values);
        }
    }

    /// <summary>
    /// 电接点式压力表（pTB)
    /// </summary>
    public class CalibrationBriefReport_JJG52_2013_PTB : CalibrationBriefReportBase
    {
        /// <summary>
        /// These constants supply the key names for both branches of GetReport, so changing one
        /// changes the key in JJG and ISO17025 reports alike. The reading tolerance key here is
        /// "TOfReadingE", while the other classes in this set write the literal "TOfReading".
        /// </summary>
        public const string TEST_ITEM_OF_APPEARANCE_CHECK = "Appearance";
        public const string TEST_ITEM_OF_ZERO_ERROR = "ZeroE";
        public const string TEST_ITEM_OF_READING_ERROR = "ReadingE";
        public const string TEST_ITEM_OF_TAPPED_CHANGES = "TappedChanges";
        public const string TEST_ITEM_OF_HYSTERESIS_ERROR = "HysteresisE";
        public const string TEST_ITEM_OF_INDICATOR_SMOTHNESS = "IndicatorSmothness";
        public const string TEST_ITEM_OF_OTHER_CHECK = "OtherCheck";
        public const string TOLERANCE_OF_READING_STR = "TOfReadingE";
        public const string MAX_READING_ERROR_STR = "MaxReadingE";
        public const string TOLERANCE_OF_TAPPED_CHANGES_STR = "TOfTappedChanges";
        public const string MAX_TAPPED_CHANGES_STR = "MaxTappedChanges";
        public const string TOLERANCE_OF_HYSTERESIS_ERROR_STR = "TOfHysteresisE";
        public const string MAX_HYSTERESIS_ERROR_STR = "MaxHysteresisE";

        /// <summary>
        /// Uses the JJG52_2013_TestIemData pairs for JJG records, and the
        /// ISO17025_DialPressureGauge_TestData pairs for every other standard type. Both are placed
        /// after the base report.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null) return string.Empty;
            else if (record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                JJG52_2013_TestIemData testData = record.TestData as JJG52_2013_TestIemData;
                if (testData == null) return string.Empty;

                // There are 15 keys: the 13 constants above, then VERSION and
                // UUT_SERVICECONDITION_ID, which are used as they stand and are not declared in
                // this class. They pair with the last two values, which are the client version
                // from GlobalParam.Instance and the ID of the test data's service condition.
                string[] keys = { TEST_ITEM_OF_APPEARANCE_CHECK, TEST_ITEM_OF_ZERO_ERROR, TEST_ITEM_OF_READING_ERROR, TEST_ITEM_OF_TAPPED_CHANGES, TEST_ITEM_OF_HYSTERESIS_ERROR, TEST_ITEM_OF_INDICATOR_SMOTHNESS, TEST_ITEM_OF_OTHER_CHECK,
                                TOLERANCE_OF_READING_STR, MAX_READING_ERROR_STR, TOLERANCE_OF_TAPPED_CHANGES_STR, MAX_TAPPED_CHANGES_STR, TOLERANCE_OF_HYSTERESIS_ERROR_STR, MAX_HYSTERESIS_ERROR_STR,VERSION,UUT_SERVICECONDITION_ID                           
                            };
                // Apart from the last two entries, every value comes from the typed test data.
                // Reading them relies on testData.UUTInfo.ServiceCondition being reachable when
                // this runs.
                string[] values = {testData.TestItemOfAppearanceCheck.ToString(), testData.TestItemOfIsPassZeroError.ToString(),testData.TestItemOfReadingError.ToString(), testData.TestItemOfTappedChanges.ToString(), testData.TestItemOfHysteresisError.ToString(), testData.TestItemOfIndicatorSmothness.ToString(), testData.TestItemOfOtherCheck.ToString(),
                    testData.ToleranceOfReadingStr, testData.MaxReadingErrorStr, testData.ToleranceOfTappedChangesStr ,testData.MaxTappedChangesStr,testData.ToleranceOfHysteresisErrorStr,testData.MaxHysteresisErrorStr, GlobalParam.Instance.ClientVersion.ToString(),testData.UUTInfo.ServiceCondition.ID.ToString()};

                string report = base.GetReport(record);
                return String.IsNullOrEmpty(report) ? ConnectKeysandValues(keys, values) : report + "┋" + ConnectKeysandValues(keys, values);
            }
            else
            {
                // The ISO17025 dial gauge data is reached for any StandardType other than JJG. A
                // failed cast returns empty without any base report.
                ISO17025_DialPressureGauge_TestData testData = record.TestData as ISO17025_DialPressureGauge_TestData;
                if (testData == null) return string.Empty;

                // There are 7 keys, mixing constants and literals. "MaxTappingE" and
                // "MaxTappingEP" label the tapped-changes maximum and its percent, at indexes 2
                // and 5 of values.
                string[] keys = {TEST_ITEM_OF_READING_ERROR ,MAX_READING_ERROR_STR,"MaxTappingE", MAX_HYSTERESIS_ERROR_STR,"MaxReadingEP","MaxTappingEP","MaxHysteresisEP"};

                string[] values = {testData.TestItemOfReadingError.ToString(),testData.MaxReadingErrorStr, testData.MaxTappedChangesStr,testData.MaxHysteresisErrorStr,
                               testData.MaxReadingErrorPercentStr, testData.MaxTappedChangesPercentStr, testData.MaxHysteresisErrorPercentStr                            
            };

                string report = base.GetReport(record);
                return String.IsNullOrEmpty(report) ? ConnectKeysandValues(keys, values) : report + "┋" + ConnectKeysandValues(keys, values);
            }
        }
    }

    /// <summary>
    /// 压力开关（jjg 544-2011）
    /// </summary>
    public class CalibrationBriefReport_JJG544_2011_YLK : CalibrationBriefReportBase
    {
        /// <summary>
        /// Uses JJG544_2011_TestData for JJG records and ISO17025_PressureSwitch_TestData for every
        /// other standard type. A null record or a failed cast gives an empty string.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null) return string.Empty;
            else if (record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                JJG544_2011_TestData testData = record.TestData as JJG544_2011_TestData;
                if (testData == null) return string.Empty;

                // There are 22 keys. Seven test-item results are followed by the pressure control
                // range bounds and their tolerances, then the set point, repeatability and min/max
                // differential gap maximums and tolerances, and finally three insulation
                // resistance readings.
                string[] keys = { "Appearance", "PressureControlRange","SetPointE","RepeatabilityE", "DifferentialGap", "InsulationResistance","InsulationStrength",
                               "PressureControlRangeLower","PressureControlRangeUpper","TOfPressureControlRangeLower","TOfPressureControlRangeUpper","MaxSetPointEP",
                               "TOfSetPointEP","MaxRepeatabilityEP","TOfRepeatabilityEP","MaxMinDifferentialGapEP","MaxMaxDifferentialGapEP",
                               "TOfMinDifferentialGapEP","TOfMaxDifferentialGapEP","InsulationResistanceFirstValue","InsulationResistanceSecondValue","InsulationResistanceThirdValue"
                            };

                // The last three values are the first, second and third insulation resistance
                // readings, each turned into text with ToString, and they pair with the last three
                // keys in the same order.
                string[] values = {testData.TestItemOfAppearanceCheck.ToString(), testData.TestItemOfPressureControlRange.ToString(), testData.TestItemOfSetPointDeviation.ToString(),
                               testData.TestItemOfRepeatabilityError.ToString(),testData.TestItemOfDifferentialGap.ToString(),testData.TestItemOfInsulationResistance.ToString(),
                               testData.TestItemOfInsulationStrength.ToString(),testData.PressureControlRangeLowerStr,testData.PressureControlRangeUpperStr,testData.ToleranceOfPressureControlRangeLowerStr,
                               testData.ToleranceOfPressureControlRangeUpperStr,testData.MaxErrorOfSetPointStr,testData.ToleranceOfSetPointStr,testData.MaxErrorOfRepeatabilityStr,
                               testData.ToleranceOfRepeatabilityStr,testData.MaxErrorOfMinDifferentialGapStr,testData.MaxErrorOfMaxDifferentialGapStr,testData.ToleranceOfMinDifferentialGapStr,
                               testData.ToleranceOfMaxDifferentialGapStr,testData.InsulationResistanceFirstValue.ToString(),testData.InsulationResistanceSecondValue.ToString(),testData.InsulationResistanceThirdValue.ToString()                           
            };

                string report = base.GetReport(record);
                return String.IsNullOrEmpty(report) ? ConnectKeysandValues(keys, values) : report + "┋" + ConnectKeysandValues(keys, values);
            }
            else
            {
                // Any StandardType other than JJG expects the ISO17025 pressure switch data. Other
                // data types return empty.
                ISO17025_PressureSwitch_TestData testData = record.TestData as ISO17025_PressureSwitch_TestData;
                if (testData == null) return string.Empty;

                // There are 4 keys: set point and dead band deviation maximums, then the same two
                // as percentages, matching the four value strings in order.
                string[] keys = { "MaxSetPointE", "MaxDeadBandE", "MaxSetPointEP", "MaxDeadBandEP" };

                string[] values = { testData.MaxSetPointDeviationString, testData.MaxDeadBandDeviationString,
                               testData.MaxSetPointDeviationPercentString, testData.MaxDeadBandDeviationPercentString                            
            };

                string report = base.GetReport(record);
                return String.IsNullOrEmpty(report) ? ConnectKeysandValues(keys, values) : report + "┋" + ConnectKeysandValues(keys, values);
            }
        }
    }

    /// <summary>
    /// Builds the brief report for JJG860_2015_TestData. A null record or a failed cast gives an
    /// empty string; otherwise the base report comes first, then 33 key/value pairs joined with "┋"
    /// when the base report has text.
    /// </summary>
    public class CalibrationBriefReport_JJG860_2015_CGQ : CalibrationBriefReportBase
    {
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null) return string.Empty;

            JJG860_2015_TestData testData = record.TestData as JJG860_2015_TestData;
            if (testData == null) return string.Empty;

            // There are 33 keys. "HysteresisE" appears at index 7, labelling the hysteresis
            // test-item result, and again at index 19, labelling HysteresisErrorString.
            // "LinearityE" likewise appears at index 8 for the test item and at index 25 for
            // LinearityErrorString. Position alone decides which value each one carries.
            string[] keys = { "Appearance", "Leakproofness","InsulationResistance", "ZeroShift", "b","CycleStability",
                                "RepeatabilityE","HysteresisE","LinearityE", "BaseE","StaticPressureInfluence","InsulationResistanceValue", 
                                "MaxZeroShiftValueE", "TOfZeroShift", "SbPercentResult", "TOfCycleStability","RepeatabilityEP",
                                "TOfRepeatability","HysteresisEP","HysteresisE","TOfHysteresis","yFS","StandardDeviation",
                                "LinearityEP","TOfLinearity","LinearityE","BaseEP","TOfBase","SystemE","SystemEP",
                                "StaticPressure","MaxStaticPressureZeroE","TOfStaticPressureInfluence"
            };

            // testData.b goes into the array without ToString, and it pairs with key "b" at index
            // 4. The other test items go through ToString.
            string[] values = { testData.TestItemOfAppearanceCheck.ToString(), testData.TestItemOfLeakproofness.ToString(), 
                                testData.TestItemOfInsulationResistance.ToString(),testData.TestItemOfZeroShift.ToString(), testData.b, testData.TestItemOfCycleStability.ToString(),
                                testData.TestItemOfRepeatabilityError.ToString(), testData.TestItemOfHysteresisError.ToString(), testData.TestItemOfLinearityError.ToString(),testData.TestItemOfBaseError.ToString(),
                                testData.TestItemOfStaticPressureInfluence.ToString(), testData.InsulationResistanceValueString, testData.MaxZeroShiftValueErrorStr, testData.ToleranceOfZeroShiftStr,
                                testData.SbPercentResultString, testData.ToleranceOfCycleStabilityStr, testData.RepeatabilityErrorPercentString, testData.ToleranceOfRepeatabilityStr,
                                testData.HysteresisErrorPercentString, testData.HysteresisErrorString, testData.ToleranceOfHysteresisStr, testData.yFSString, testData.StandardDeviationString,
                                testData.LinearityErrorPercentString, testData.ToleranceOfLinearityStr, testData.LinearityErrorString, testData.BaseErrorPercentString, testData.ToleranceOfBaseStr,testData.SystemErrorString,testData.SystemErrorPercentString,
                                testData.StaticPressureString, testData.MaxStaticPressureZeroErrorStr, testData.ToleranceOfStaticPressureInfluenceStr
            };

            string report = base.GetReport(record);
            return String.IsNullOrEmpty(report) ? ConnectKeysandValues(keys, values) : report + "┋" + ConnectKeysandValues(keys, values);
        }
    }

    /// <summary>
    /// 数字压力计（JJG 875-2005、JJG 875-2019、17025方式）
    /// </summary>
    public class CalibrationBriefReport_JJG875_2005_YLJ : CalibrationBriefReportBase
    {
        /// <summary>
        /// Has three outcomes. JJG records use the 2005 or 2019 test-data type, whichever TestData
        /// matches. A JJG record with neither type returns only the base report. Non-JJG records
        /// use ISO17025_DigitalPressureGauge_TestData.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null) return string.Empty;
            else if (record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                // The "is" checks run in order, so the 2005 type is tested before the 2019 type.
                if (record.TestData is JJG875_2005_TestData)
                {
                    JJG875_2005_TestData testData = record.TestData as JJG875_2005_TestData;
                    if (testData == null) return string.Empty;

                    // There are 19 keys, and the trailing comma adds no element. Each measured
                    // quantity lists its maximum before its tolerance, for example "MaxReadingE"
                    // then "TOfReadingE" at indexes 15 and 16.
                    string[] keys = {"Appearance","ZeroShift","ReadingE","HysteresisE", "StaticPressureZero", "Stability", 
                               "InsulationResistance","InsulationResistanceValue","MaxZeroShiftE","TOfZeroShiftE","MaxStabilityE",   
                               "TOfStabilityE","StaticPressure", "MaxStaticPressureZeroE", "TOfStaticPressureZeroE", "MaxReadingE", "TOfReadingE" ,"MaxHysteresisE", "TOfHysteresisE",
                            };

                    string[] values = {testData.TestItemOfAppearanceCheck.ToString(), testData.TestItemOfZeroShift.ToString(),
                               testData.TestItemOfReadingError.ToString(), testData.TestItemOfHysteresisError.ToString(), testData.TestItemOfStaticPressureZero.ToString(),
                               testData.TestItemOfStability.ToString(), testData.TestItemOfInsulationResistance.ToString(), testData.InsulationResistanceValue.ToString(), testData.MaxZeroShiftValueErrorStr, testData.ToleranceOfZeroShiftValueStr,
                               testData.MaxStabilityValueErrorStr, testData.ToleranceOfStabilityStr, testData.StaticPressure.ToString(), testData.MaxStaticPressureZeroErrorStr, testData.ToleranceOfStaticPressureZeroStr,
                               testData.MaxReadingErrorStr, testData.ToleranceOfReadingStr, testData.MaxHysteresisErrorStr,testData.ToleranceOfHysteresisErrorStr                           
                };

                    string report = base.GetReport(record);
                    return String.IsNullOrEmpty(report) ? ConnectKeysandValues(keys, values) : report + "┋" + ConnectKeysandValues(keys, values);
                }
                else if(record.TestData is JJG875_2019_TestData)
                {
                    JJG875_2019_TestData testData = record.TestData as JJG875_2019_TestData;
                    if (testData == null) return string.Empty;

                    string[] keys = {"Appearance","ZeroShift","ReadingE","HysteresisE", "StaticPressureZero", "Stability", 
                                     "InsulationResistance","InsulationResistanceValue","MaxZeroShiftE","TOfZeroShiftE","MaxStabilityE",   
                                     "TOfStabilityE","StaticPressure", "MaxStaticPressureZeroE", "TOfStaticPressureZeroE", "MaxReadingE", "TOfReadingE" ,"MaxHysteresisE", "TOfHysteresisE",
                    };

                    string[] values = {testData.TestItemOfAppearanceCheck.ToString(), testData.TestItemOfZeroShift.ToString(),
                               testData.TestItemOfReadingError.ToString(), testData.TestItemOfHysteresisError.ToString(), testData.TestItemOfStaticPressureZero.ToString(),
                               testData.TestItemOfStability.ToString(), testData.TestItemOfInsulationResistance.ToString(), testData.InsulationResistanceValue.ToString(), testData.MaxZeroShiftValueErrorStr, testData.ToleranceOfZeroShiftValueStr,
                               testData.MaxStabilityValueErrorStr, testData.ToleranceOfStabilityStr, testData.StaticPressure.ToString(), testData.MaxStaticPressureZeroErrorStr, testData.ToleranceOfStaticPressureZeroStr,
                               testData.MaxReadingErrorStr, testData.ToleranceOfReadingStr, testData.MaxHysteresisErrorStr,testData.ToleranceOfHysteresisErrorStr                           
                    };

                    string report = base.GetReport(record);
                    return String.IsNullOrEmpty(report) ? ConnectKeysandValues(keys, values) : report + "┋" + ConnectKeysandValues(keys, values);
                }
                else
                {
                    // A JJG record whose TestData is neither 875 type adds no pairs. A null base
                    // report becomes an empty string here, and any other base report is returned
                    // unchanged.
                    string report = base.GetReport(record);
                    return String.IsNullOrEmpty(report) ? string.Empty : report;
                }
            }
            else
            {
                // Every StandardType other than JJG reads the ISO17025 digital pressure gauge
                // data. A failed cast returns empty without any base report.
                ISO17025_DigitalPressureGauge_TestData testData = record.TestData as ISO17025_DigitalPressureGauge_TestData;
                if (testData == null) return string.Empty;

                // There are 5 keys. The two "EP" keys pair with the percent strings
                // MaxReadingErrorPercentStr and MaxHysteresisErrorPercentStr at indexes 3 and 4.
                string[] keys = {"ReadingE","MaxReadingE","MaxHysteresisE", "MaxReadingEP", "MaxHysteresisEP",  
                            };

                string[] values = {testData.TestItemOfReadingError.ToString(),
                               testData.MaxReadingErrorStr, testData.MaxHysteresisErrorStr,
                               testData.MaxReadingErrorPercentStr, testData.MaxHysteresisErrorPercentStr
                           };

                string report = base.GetReport(record);
                return String.IsNullOrEmpty(report) ? ConnectKeysandValues(keys, values) : report + "┋" + ConnectKeysandValues(keys, values);
            }
        }
    }

}
