/*
 * Builds the brief report string for JJG1409_2013 thermometer test data. It covers the appearance
 * status, three groups of tolerance, maximum error and status for reading error, hysteresis error
 * and data difference in set-point units, the client version from the shared GlobalParam instance
 * and the service condition ID. These twelve values are paired by position with twelve keys, and
 * the base report, when not empty, is placed first with "┋" between. Unlike the JJG130_2011
 * format, no subtype name is reported.
 */
using Cal2.DomainModel.Calibration.TestData.Temperatures;

namespace Cal2.DomainModel.Calibration.CalibrationBriefReport.Temperatures
{
    /// <summary>
    /// 玻璃液体温度计_JJG 1409_2013_便面温度计 校准简约报告格式
    /// </summary>
    class CalibrationBriefReport_JJG1409_2013_BMWDJ : CalibrationBriefReportBase
    {
        #region Constant Definition

        /// <summary>
        /// 外观检查
        /// </summary>
        public const string TEST_ITEM_OF_APPEARANCE_CHECK = "Appearance";
        /// <summary>
        /// 测量误差
        /// </summary>
        public const string TOLERANCE_OF_READING_STR = "TOfReadingE";
        /// <summary>
        /// 测量误差
        /// </summary>
        public const string TEST_ITEM_OF_READING_ERROR = "MaxReadingE";
        /// <summary>
        /// 测量误差
        /// </summary>
        public const string TOLERANCE_OF_READING_RESULT = "ReadingResult";
        /// <summary>
        /// 滞后误差
        /// </summary>
        public const string TOLERANCE_OF_HYSTERESIS_STR = "HysteresisE";
        /// <summary>
        /// 滞后误差
        /// </summary>
        public const string TEST_ITEM_OF_HYSTERESIS_ERROR = "MaxHysteresisE";
        /// <summary>
        /// 滞后误差
        /// </summary>
        public const string TOLERANCE_OF_HYSTERESIS_RESULT = "HysteresisResult";
        /// <summary>
        /// 示值差值
        /// </summary>
        public const string TOLERANCE_OF_DIFFERENCE_STR = "TOfDifferenceE";
        /// <summary>
        /// 示值差值
        /// </summary>
        public const string TEST_ITEM_OF_DIFFERENCE_ERROR = "MaxDifferenceE";
        /// <summary>
        /// 示值差值
        /// </summary>
        public const string TOLERANCE_OF_DIFFERENCE_RESULT = "DifferenceResult";

        #endregion

        /// <summary>
        /// Returns string.Empty for a null record or test data of another type; no base part is
        /// returned then.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null)
                return string.Empty;

            JJG1409_2013_TestData data = record.TestData as JJG1409_2013_TestData;

            if (data == null)
                return string.Empty;

            // Every tolerance and error string below is given this set-point unit.
            string SetPointUnitStr = data.SetPointUnitString;

            string TestItemOfReadingErrorTolerance = data.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString;
            string TestItemOfReadingError = data.TestItemOfIndicator.TestItemOfReadingError.ErrorStr;

            string TestItemOfHysteresisErrorTolerance = data.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString;
            string TestItemOfHysteresisError = data.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr;

            string TestItemOfDataDifferenceTolerance = data.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString;
            string TestItemOfDataDifference = data.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr;

            // Statuses pass through CheckItemStatus as their ToString text, and tolerances and
            // errors through SetUnit. Index 10 is the client version, read from the shared
            // GlobalParam instance at the time the report is built, and index 11 is the service
            // condition ID.
            string[] reportdata = { DefaultValue.CheckItemStatus(data.TestItemOfAppearanceCheck.TestItemStatus.ToString()), 
                                     DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString,SetPointUnitStr), 
                                     DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfReadingError.ErrorStr, SetPointUnitStr), 
                                     DefaultValue.CheckItemStatus(data.TestItemOfIndicator.TestItemOfReadingError.TestItemStatus.ToString()), 
                                     DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString, SetPointUnitStr),
                                     DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr, SetPointUnitStr), 
                                     DefaultValue.CheckItemStatus(data.TestItemOfIndicator.TestItemOfHysteresisError.TestItemStatus.ToString()),  
                                     DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString,SetPointUnitStr), 
                                     DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr, SetPointUnitStr), 
                                     DefaultValue.CheckItemStatus(data.TestItemOfIndicator.TestItemOfDataDifference.TestItemStatus.ToString()), 
                                     Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.ClientVersion.ToString(),
                                     data.UUTInfo.ServiceCondition.ID.ToString() };

            // The hysteresis tolerance at index 4 goes out under the key HysteresisE, the value of
            // TOLERANCE_OF_HYSTERESIS_STR in this class, not TOfHysteresisE as in the other
            // temperature formats. Code that reads these reports must use the key as written here.
            string[] reportkey = { TEST_ITEM_OF_APPEARANCE_CHECK,
                   TOLERANCE_OF_READING_STR,
                   TEST_ITEM_OF_READING_ERROR,
                   TOLERANCE_OF_READING_RESULT,
                   TOLERANCE_OF_HYSTERESIS_STR,
                   TEST_ITEM_OF_HYSTERESIS_ERROR,
                   TOLERANCE_OF_HYSTERESIS_RESULT,
                   TOLERANCE_OF_DIFFERENCE_STR,
                   TEST_ITEM_OF_DIFFERENCE_ERROR,
                   TOLERANCE_OF_DIFFERENCE_RESULT,
                   VERSION,
                   UUT_SERVICECONDITION_ID };

            // The base class's text, when neither null nor empty, comes first and is joined to
            // this class's pairs with "┋". Otherwise only the pairs are returned.
            var basereport = base.GetReport(record);
            return string.IsNullOrEmpty(basereport) ? ConnectKeysandValues(reportkey, reportdata) : basereport + "┋" + ConnectKeysandValues(reportkey, reportdata);

        }
    }
}
