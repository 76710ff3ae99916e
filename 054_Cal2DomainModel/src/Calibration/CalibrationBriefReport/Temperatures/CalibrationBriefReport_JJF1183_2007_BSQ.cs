/*
 * Builds the brief report string for a temperature transmitter calibration from JJF1183_2007 test
 * data. GetReport formats twenty-two values: each is either a test item status passed through
 * DefaultValue.CheckItemStatus or a reading with its unit attached by DefaultValue.SetUnit. It
 * pairs them with the key constants declared here plus the inherited VERSION and
 * UUT_SERVICECONDITION_ID, and reads the client version from the shared GlobalParam instance. The
 * result is the base report followed by "┋" and the joined pairs, or the pairs alone when the base
 * report is empty.
 */
using System;
using Cal2.DomainModel.Calibration.TestData.Temperatures;

namespace Cal2.DomainModel.Calibration.CalibrationBriefReport.Temperatures
{
    /// <summary>
    /// 温度变送器校准简约报告格式
    /// </summary>
    class CalibrationBriefReport_JJF1183_2007_BSQ : CalibrationBriefReportBase
    {
        #region Constant Definition
        /// <summary>
        /// 外观检查
        /// </summary>
        public const string TEST_ITEM_OF_APPEARANCE_CHECK = "Appearance";
        /// <summary>
        /// 绝缘电阻
        /// </summary>
        public const string TEST_ITEM_OF_INSULATION_RESISTANCE = "InsulationResistance";
        /// <summary>
        /// 绝缘电阻数值
        /// </summary>
        public const string TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE = "InsulationResistanceValue";
        /// <summary>
        ///绝缘强度
        /// </summary>
        public const string TEST_ITEM_OF_INSULATION_STRENGTH = "InsulationStrength";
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

        /// <summary>
        /// 测量误差_t
        /// </summary>
        public const string TOLERANCE_OF_READING_STR_T = "TOfReadingET";
        /// <summary>
        /// 测量误差_t
        /// </summary>
        public const string TEST_ITEM_OF_READING_ERROR_T = "MaxReadingET";
        /// <summary>
        /// 测量误差_t
        /// </summary>
        public const string TOLERANCE_OF_READING_RESULT_T = "ReadingResultT";
        /// <summary>
        /// 滞后误差_t
        /// </summary>
        public const string TOLERANCE_OF_HYSTERESIS_STR_T = "TOfHysteresisET";
        /// <summary>
        /// 滞后误差_t
        /// </summary>
        public const string TEST_ITEM_OF_HYSTERESIS_ERROR_T = "MaxHysteresisET";
        /// <summary>
        /// 滞后误差_t
        /// </summary>
        public const string TOLERANCE_OF_HYSTERESIS_RESULT_T = "HysteresisResultT";
        #endregion

        /// <summary>
        /// Returns string.Empty when the record is null or its test data is not
        /// JJF1183_2007_TestData; such records get no report at all, not even the base part.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null)
                return string.Empty;

            // The as cast gives null for a mismatched type instead of throwing, so the null check
            // below covers both missing and mismatched test data.
            JJF1183_2007_TestData data = record.TestData as JJF1183_2007_TestData;

            if (data == null)
                return string.Empty;

            // Three unit strings are fixed up front. Set-point units go with the main indication
            // errors, the output signal units of the device under test go with the "_t" errors,
            // and the insulation resistance item's own unit goes with its measured value.
            string SetPointUnitStr = data.SetPointUnitString;
            string DUTOutputSingalUnitStr = data.DUTOutputSingalUnitString;
            string iResUnitStr = data.TestItemOfInsulationResistance.Unit;

            // Values are matched to reportkey by position, twenty-two in each array. Tolerances
            // and errors pass through SetUnit with the unit chosen above, and statuses pass
            // through CheckItemStatus as their ToString text. Example: index 3 is the reading
            // error tolerance with SetPointUnitStr and pairs with TOfReadingE. Index 16 is the
            // tolerance of the "_t" reading error with DUTOutputSingalUnitStr and pairs with
            // TOfReadingET.
            string[] reportdata = { 
            DefaultValue.CheckItemStatus(data.TestItemOfAppearanceCheck.TestItemStatus.ToString()),  
            DefaultValue.CheckItemStatus(data.TestItemOfInsulationResistance.TestItemStatus.ToString()),  
            DefaultValue.SetUnit(data.TestItemOfInsulationResistance.Value, iResUnitStr),         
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
            DefaultValue.CheckItemStatus(data.TestItemOfInsulationStrength.TestItemStatus.ToString()),
            Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.ClientVersion.ToString(),
            data.UUTInfo.ServiceCondition.ID.ToString() ,
            DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfReadingError_t.Tolerance.BindingString,DUTOutputSingalUnitStr), 
            DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfReadingError_t.ErrorStr, DUTOutputSingalUnitStr), 
            DefaultValue.CheckItemStatus(data.TestItemOfIndicator.TestItemOfReadingError_t.TestItemStatus.ToString()), 
            DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfHysteresisError_t.Tolerance.BindingString, DUTOutputSingalUnitStr),
            DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfHysteresisError_t.ErrorStr, DUTOutputSingalUnitStr), 
            DefaultValue.CheckItemStatus(data.TestItemOfIndicator.TestItemOfHysteresisError_t.TestItemStatus.ToString())  
            };

            // Inserting a key anywhere but the end shifts every later pairing, so reportdata must
            // get its new value at the same index. VERSION and UUT_SERVICECONDITION_ID come from
            // the base class and sit at index 14 and 15, matching the client version and the
            // service condition ID.
            string[] reportkey = { TEST_ITEM_OF_APPEARANCE_CHECK, 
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
                   TEST_ITEM_OF_INSULATION_STRENGTH,
                   VERSION,
                   UUT_SERVICECONDITION_ID ,
                   TOLERANCE_OF_READING_STR_T,
                   TEST_ITEM_OF_READING_ERROR_T,
                   TOLERANCE_OF_READING_RESULT_T,
                   TOLERANCE_OF_HYSTERESIS_STR_T,
                   TEST_ITEM_OF_HYSTERESIS_ERROR_T,
                   TOLERANCE_OF_HYSTERESIS_RESULT_T                 
               };
            // The base class's own text, when it is neither null nor empty, goes first and is
            // separated from this class's pairs by "┋". Otherwise only the pairs are returned,
            // with no leading separator.
            var basereport = base.GetReport(record);
            return string.IsNullOrEmpty(basereport) ? ConnectKeysandValues(reportkey, reportdata) : basereport + "┋" + ConnectKeysandValues(reportkey, reportdata);
        }
    }
}
