/*
 * Builds the brief report text for a record holding TemperatureSwitchTestData. The report has the
 * UUT type, client version and service condition ID, plus the tolerance, error and pass/fail
 * result of the switch's set-point error and differential gap. Values and keys are paired by
 * position, and the base report is placed in front with "┋" when it is not empty.
 */
using System;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
namespace Cal2.DomainModel.Calibration.CalibrationBriefReport.Temperatures
{
    class CalibrationBriefReport_TemperatureSwitch : CalibrationBriefReportBase
    {

        public const string TEST_ITEM_OF_UUT_TYPE = "Type";  //型号

        public const string TOLERANCE_OF_SETPOINT = "TOfSetPoint";

        public const string TEST_ITEM_OF_SETPOINT_ERROR = "SetPointE";

        public const string TEST_ITEM_OF_SETPOINT_RESUTL = "SetPointResult";

        public const string TOLERANCE_OF_DIFFERENTAL_GAP = "TOfDifferentialGap";

        public const string TEST_ITEM_OF_DIFFERENTAL_GAP_ERROR = "DifferentialGapE";

        public const string TEST_ITEM_OF_DIFFERENTAL_GAP_RESUTL = "DifferentialGapResult";
        #region ICalibrationBreifReport 成员

        /// <summary>
        /// Returns empty text for a null record or test data of another type, including a null
        /// TestData, which the as-cast turns into null.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (null == record)
            {
                return string.Empty;
            }

            TemperatureSwitchTestData currentTestData = record.TestData as TemperatureSwitchTestData;
            if (null == currentTestData)
            {
                return string.Empty;
            }
            // This one set-point unit is attached to all four tolerance and error strings.
            string unitOfSwitch = currentTestData.SetPointUnitString;
            // Nine values at the same indexes as the nine keys below; the pass/fail entries go
            // through CheckItemStatus with the status enum's text.
            string[] detailReportItemValues = new string[]
            {                
                currentTestData.UUTInfo.SubUUTType.DefaultName,                
                GlobalParam.Instance.ClientVersion.ToString(),
                currentTestData.UUTInfo.ServiceCondition.ID.ToString(),                
                DefaultValue.SetUnit(currentTestData.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString, unitOfSwitch),
                DefaultValue.SetUnit(currentTestData.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr, unitOfSwitch),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfSwitch.TestItemOfSetPointError.TestItemStatus.ToString()),
                DefaultValue.SetUnit(currentTestData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString, unitOfSwitch),
                DefaultValue.SetUnit(currentTestData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr, unitOfSwitch),
                DefaultValue.CheckItemStatus(currentTestData.TestItemOfSwitch.TestItemOfDifferentialGap.TestItemStatus.ToString()),
            };
            // Keep this order in step with the values; VERSION and UUT_SERVICECONDITION_ID are
            // inherited from CalibrationBriefReportBase.
            string[] detailReportItemKeys = new string[]
            {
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
            // Base text "X" with detail "Y" gives "X┋Y"; an empty or null base text gives "Y"
            // alone.
            return (string.IsNullOrEmpty(tmpStr) == true) ? ConnectKeysandValues(detailReportItemKeys, detailReportItemValues) : tmpStr + "┋" + ConnectKeysandValues(detailReportItemKeys, detailReportItemValues);
        }

        #endregion
    }
}
