/*
 * Builds the brief report string for JJG130_2011 thermometer test data. It covers appearance,
 * stability and linearity statuses, plus three tolerance, error and status groups for reading
 * error, hysteresis error and data difference in set-point units. It also includes the device
 * subtype name, the client version from the shared GlobalParam instance and the service condition
 * ID. GetReport pairs these fifteen values with fifteen keys by position and puts the base class's
 * own report, when not empty, in front with a "┋" separator.
 */
using System;
using Cal2.DomainModel.Calibration.TestData.Temperatures;

namespace Cal2.DomainModel.Calibration.CalibrationBriefReport.Temperatures
{
    /// <summary>
    /// 玻璃液体温度计_JJG 130_2011_电测温度计 校准简约报告格式
    /// </summary>
    class CalibrationBriefReport_JJG130_2011_BLYTWDJ : CalibrationBriefReportBase
    {
        #region Constant Definition
        /// <summary>
        /// 外观检查
        /// </summary>
        public const string TEST_ITEM_OF_APPEARANCE_CHECK = "Appearance";
        /// <summary>
        /// 稳定性 
        /// </summary>
        public const string TEST_ITEM_OF_STABILITY = "Stability";
        /// <summary>
        /// 非线性误差
        /// </summary>
        public const string TEST_ITEM_OF_LINEARITY = "Linearity";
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
        public const string TOLERANCE_OF_HYSTERESIS_STR = "TOfHysteresisE";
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
        /// <summary>
        /// 被校类型
        /// </summary>
        public const string TEST_ITEM_OF_UUT_TYPE = "Type";
        #endregion

        /// <summary>
        /// A null record, or test data of any other type, gives string.Empty with no base part.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null)
                return string.Empty;

            // The as cast returns null instead of throwing for other test data types, which the
            // following check turns into an empty report.
            JJG130_2011_TestData data = record.TestData as JJG130_2011_TestData;

            if (data == null)
                return string.Empty;

            // This one set-point unit is attached to all six tolerance and error strings in
            // reportdata.
            string SetPointUnitStr = data.SetPointUnitString;

            string TestItemOfReadingErrorTolerance = data.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString;
            string TestItemOfReadingError = data.TestItemOfIndicator.TestItemOfReadingError.ErrorStr;

            string TestItemOfHysteresisErrorTolerance = data.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString;
            string TestItemOfHysteresisError = data.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr;

            string TestItemOfDataDifferenceTolerance = data.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString;
            string TestItemOfDataDifference = data.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr;

            // Statuses go through CheckItemStatus as their ToString text, and tolerances and
            // errors go through SetUnit. Pairing example: index 3, the reading error tolerance
            // with its unit, pairs with TOfReadingE, and index 12, the subtype default name, pairs
            // with Type.
            string[] reportdata = { 
            DefaultValue.CheckItemStatus(data.TestItemOfAppearanceCheck.TestItemStatus.ToString()), 
            DefaultValue.CheckItemStatus(data.TestItemOfStability.TestItemStatus.ToString()), 
            DefaultValue.CheckItemStatus(data.TestItemOfLinearity.TestItemStatus.ToString()),            
            DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString,SetPointUnitStr), 
            DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfReadingError.ErrorStr, SetPointUnitStr), 
            DefaultValue.CheckItemStatus(data.TestItemOfIndicator.TestItemOfReadingError.TestItemStatus.ToString()), 
            DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString, SetPointUnitStr),
            DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr, SetPointUnitStr), 
            DefaultValue.CheckItemStatus(data.TestItemOfIndicator.TestItemOfHysteresisError.TestItemStatus.ToString()),  
            DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString,SetPointUnitStr), 
            DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr, SetPointUnitStr), 
            DefaultValue.CheckItemStatus(data.TestItemOfIndicator.TestItemOfDataDifference.TestItemStatus.ToString()),                        
            data.UUTInfo.SubUUTType.DefaultName, 
            Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.ClientVersion.ToString(),
            data.UUTInfo.ServiceCondition.ID.ToString()               
            };

            // A new report item needs a key here and a value at the same index in reportdata.
            // VERSION and UUT_SERVICECONDITION_ID are inherited constants and stay last, matching
            // the version and service condition entries.
            string[] reportkey = { TEST_ITEM_OF_APPEARANCE_CHECK,
                   TEST_ITEM_OF_STABILITY,
                   TEST_ITEM_OF_LINEARITY,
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
                   UUT_SERVICECONDITION_ID
               };
            // Example: a base report "B" yields "B┋" followed by the joined pairs. A null or empty
            // base report yields only the joined pairs, so the result never starts with the
            // separator.
            var basereport = base.GetReport(record);
            return string.IsNullOrEmpty(basereport) ? ConnectKeysandValues(reportkey, reportdata) : basereport + "┋" + ConnectKeysandValues(reportkey, reportdata);


        }
    }
}
