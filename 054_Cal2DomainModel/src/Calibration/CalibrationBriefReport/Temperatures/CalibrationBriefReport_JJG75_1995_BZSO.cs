/*
 * Builds the brief report text for a record holding JJG75_1995_TestData, returning an empty string
 * for a null record or any other test data type. GetReport reads the appearance, electrode
 * diameter, hysteresis, data difference and stability results. It also reads per-material
 * certified and allowable values for zinc, aluminum, antimony and copper, plus the a, b and c
 * values of the reading error, and pairs everything by position with the keys declared here. When
 * the base report for the same record is not empty, it is placed in front, separated by "┋".
 */
using System;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
namespace Cal2.DomainModel.Calibration.CalibrationBriefReport.Temperatures
{
    class CalibrationBriefReport_JJG75_1995_BZSO : CalibrationBriefReportBase
    {
        /// <summary>
        /// Key texts written into the report beside each value; the reading error appears only as a
        /// pass/fail result, with its detail carried by the four material entries.
        /// </summary>
        public const string TEST_ITEM_OF_APPEARANCE_CHECK = "Appearance";  //外观检查

        public const string TEST_ITEM_OF_ElECTRODE_DIAMETER = "ElectrodeDiameter";  //感温头直径

        public const string TEST_ITEM_OF_ElECTRODE_DIAMETER_VALUE = "ElectrodeDiameterValue";

        public const string TOLERANCE_OF_READING_RESULT = "ReadingResult";  //示值误差结果

        public const string TOLERANCE_OF_HYSTERESIS_STR = "TOfHysteresisE";  //回程误差量值

        public const string TEST_ITEM_OF_HYSTERESIS_ERROR = "MaxHysteresisE";  //回程误差

        public const string TOLERANCE_OF_HYSTERESIS_RESULT = "HysteresisResult";  //回程误差结果

        public const string TOLERANCE_OF_DIFFERENCE_STR = "TOfDifferenceE";  //数总量值

        public const string TEST_ITEM_OF_DIFFERENCE_ERROR = "MaxDifferenceE";  //数总

        public const string TOLERANCE_OF_DIFFERENCE_RESULT = "DifferenceResult";  //数总结果

        /// <summary>
        /// Keys for the certified value measured on each reference material; their values get the
        /// output signal unit, not the set-point unit.
        /// </summary>
        public const string TEST_ITEM_OF_CERTIFIED_ZINC = "Zinc";  //标准物质 -- 锌

        public const string TEST_ITEM_OF_CERTIFIED_AL = "Aluminum";  //标准物质 -- 铝

        public const string TEST_ITEM_OF_CERTIFIED_AN = "Antimony";  //标准物质 -- 锑

        public const string TEST_ITEM_OF_CERTIFIED_COPPER = "Copper";  //标准物质 -- 铜

        public const string TEST_ITEM_OF_STABILITY = "Stability";  //示值稳定性

        /// <summary>
        /// Keys for the allowable value of each material; these values are written as they are,
        /// with no unit added.
        /// </summary>
        public const string TOLERANCE_OF_CERTIFIED_ZINC = "TOfZinc";  //标准物质 -- 锌量值

        public const string TOLERANCE_OF_CERTIFIED_AL = "TOfAluminum";  //标准物质 -- 铝量值

        public const string TOLERANCE_OF_CERTIFIED_AN = "TOfAntimony";  //标准物质 -- 锑量值

        public const string TOLERANCE_OF_CERTIFIED_COPPER = "TOfCopper";  //标准物质 -- 铜量值

        public const string TEST_ITEM_OF_STABILITY_E = "MaxStabilityE";  //示值稳定性量值
        
        public const string TOLERANCE_OF_STABILITY = "TOfStability";  //稳定性合格与否

        /// <summary>
        /// Keys for the a, b and c values of the reading error, which are written raw, without any
        /// formatting helper.
        /// </summary>
        public const string A = "A";  

        public const string B = "B";

        public const string C = "C";
        #region ICalibrationBreifReport 成员

        /// <summary>
        /// Returns empty text for a null record or for test data that is not JJG75_1995_TestData.
        /// Otherwise it returns the key/value detail, preceded by the base report and "┋" when that
        /// base report is not empty.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (null == record)
            {
                return string.Empty;
            }


            // The as-cast also covers a null TestData, which yields null and returns empty just
            // below.
            JJG75_1995_TestData currentTestData = record.TestData as JJG75_1995_TestData;
            if (null == currentTestData)
            {
                return string.Empty;
            }

            string switchUnit = currentTestData.SetPointUnitString;   //量值单位，比如 ℃
            string outputSignal = currentTestData.DUTOutputSingalUnitString;  //输出信号单位，比如 mV
            // The electrode diameter value is formatted with its own length unit and is the last
            // entry in both lists.
            string lengthUnit = currentTestData.TestItemOfElectrodeDiameter.Unit;
            // Certified values are read as strings so that a "---" placeholder can be told apart
            // from a measured value before a unit is attached.
            string zinc = currentTestData.TestItemOfIndicator.TestItemOfReadingError.Zinc.CertifiedValueString;
            string al = currentTestData.TestItemOfIndicator.TestItemOfReadingError.Aluminum.CertifiedValueString;
            string an = currentTestData.TestItemOfIndicator.TestItemOfReadingError.Antimony.CertifiedValueString;
            string copper = currentTestData.TestItemOfIndicator.TestItemOfReadingError.Copper.CertifiedValueString;
            // Twenty-four entries, each at the same index as its key below. For the four materials
            // the output signal unit is appended unless the text is exactly "---". With
            // outputSignal "mV", a zinc value of "1.234" becomes "1.234mV", while "---" stays
            // "---".
            string[] detailReportItemValues = new string[]
            {                
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfAppearanceCheck.TestItemStatus.ToString()),                
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfElectrodeDiameter.TestItemStatus.ToString()),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfIndicator.TestItemOfReadingError.TestItemStatus.ToString()),                               
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString, switchUnit),
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr, switchUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfIndicator.TestItemOfHysteresisError.TestItemStatus.ToString()),
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString, switchUnit),
                DefaultValue.SetUnit(currentTestData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr, switchUnit),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfIndicator.TestItemOfDataDifference.TestItemStatus.ToString()),
                zinc + (zinc.Equals("---")? string.Empty : outputSignal),
                al + (al.Equals("---") ? string.Empty : outputSignal),
                an + (an.Equals("---") ? string.Empty : outputSignal),
                copper + (copper.Equals("---") ? string.Empty : outputSignal),
                GlobalParam.Instance.ClientVersion.ToString(),
                currentTestData.UUTInfo.ServiceCondition.ID.ToString(),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfIndicator.TestItemOfStability.TestItemStatus.ToString()),
                currentTestData.TestItemOfIndicator.TestItemOfReadingError.Zinc.AllowableValueString,
                currentTestData.TestItemOfIndicator.TestItemOfReadingError.Aluminum.AllowableValueString,
                currentTestData.TestItemOfIndicator.TestItemOfReadingError.Antimony.AllowableValueString,
                currentTestData.TestItemOfIndicator.TestItemOfReadingError.Copper.AllowableValueString,
                currentTestData.TestItemOfIndicator.TestItemOfReadingError.a,
                currentTestData.TestItemOfIndicator.TestItemOfReadingError.b,
                currentTestData.TestItemOfIndicator.TestItemOfReadingError.c,
                DefaultValue.SetUnit(currentTestData.TestItemOfElectrodeDiameter.Value, lengthUnit),
            };
            // Order matches the values one for one: the stability result follows the service
            // condition ID, and A, B and C follow the four allowable values, so a move in one list
            // must be repeated in the other.
            string[] detailReportItemKeys = new string[]
            {
                TEST_ITEM_OF_APPEARANCE_CHECK,
                TEST_ITEM_OF_ElECTRODE_DIAMETER,
                TOLERANCE_OF_READING_RESULT,
                TOLERANCE_OF_HYSTERESIS_STR,
                TEST_ITEM_OF_HYSTERESIS_ERROR,
                TOLERANCE_OF_HYSTERESIS_RESULT,
                TOLERANCE_OF_DIFFERENCE_STR,
                TEST_ITEM_OF_DIFFERENCE_ERROR,
                TOLERANCE_OF_DIFFERENCE_RESULT,
                TEST_ITEM_OF_CERTIFIED_ZINC,
                TEST_ITEM_OF_CERTIFIED_AL,
                TEST_ITEM_OF_CERTIFIED_AN,
                TEST_ITEM_OF_CERTIFIED_COPPER,
                VERSION,
                UUT_SERVICECONDITION_ID,
                TEST_ITEM_OF_STABILITY,
                TOLERANCE_OF_CERTIFIED_ZINC,
                TOLERANCE_OF_CERTIFIED_AL,
                TOLERANCE_OF_CERTIFIED_AN,
                TOLERANCE_OF_CERTIFIED_COPPER,
                A,
                B,
                C,
                TEST_ITEM_OF_ElECTRODE_DIAMETER_VALUE
            };
            string tmpStr = base.GetReport(record);
            // Base text "X" and detail "Y" give "X┋Y"; an empty or null base text gives "Y" alone.
            return (string.IsNullOrEmpty(tmpStr) == true) ? ConnectKeysandValues(detailReportItemKeys, detailReportItemValues) : tmpStr + "┋" + ConnectKeysandValues(detailReportItemKeys, detailReportItemValues);

        }

        #endregion
    }
}
