/*
 * Builds the brief report string for a thermometer calibration from JJG111_2003 test data.
 * GetReport formats indication error values with set-point units, a series of inspection item
 * statuses, the device subtype name, the client version from the shared GlobalParam instance and
 * the service condition ID. It pairs them with key constants by position through the inherited
 * ConnectKeysandValues. The base class's own report, when not empty, comes first, separated by
 * "┋".
 */
using System;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Calibration.CalibrationBriefReport.Temperatures
{
    /// <summary>
    /// 玻璃液体温度计_JJG 111_2003校准简约报告格式
    /// </summary>
    class CalibrationBriefReport_JJG111_2003_BLTWJ : CalibrationBriefReportBase
    {
        #region Constant Definition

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
        /// 项目名称:检验刻线与分度、厚度 CM/T2
        /// </summary>
        public const string TEST_ITEM_OF_SCALE_AND_MARK_RESULT = "ScaleAndMarkResult";

        /// <summary>
        /// 项目名称:检验玻璃小棒尺寸 CM/T3
        /// </summary>
        public const string TEST_ITEM_OF_GLASS_ROD_RESULT = "GlassRodResult";

        /// <summary>
        /// 项目名称:刻度尺和外壳距离 CM/T4
        /// </summary>
        public const string TEST_ITEM_OF_INTERNAL_SCALE_AND_CASING_RESULT = "ScaleAndCasingResult";

        /// <summary>
        /// 项目名称:检验温度计顶部 CM/T5
        /// </summary>
        public const string TEST_ITEM_OF_TOP_OF_CLINICAL_THERMOMETER_RESULT = "TopOfClinicalThermometerResult";

        /// <summary>
        /// 项目名称:检验玻璃泡大小与种类 CM/T6
        /// </summary>
        public const string TEST_ITEM_OF_BULB_RESULT = "BulbResult";

        /// <summary>
        /// 项目名称:温度计液体种类 CM/T9
        /// </summary>
        public const string TEST_ITEM_OF_TEMPERATURE_FLUID_RESULT = "TemperatureFluidResult";

        #endregion

        /// <summary>
        /// Returns string.Empty for a null record or one whose test data is not
        /// JJG111_2003_TestData; in those cases the base report is not returned either.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null)
                return string.Empty;

            // The as cast yields null for any other test data type rather than throwing, so the
            // next check handles both missing and mismatched data.
            JJG111_2003_TestData data = record.TestData as JJG111_2003_TestData;

            if (data == null)
                return string.Empty;

            // Every tolerance and error string in reportdata gets this set-point unit through
            // DefaultValue.SetUnit.
            string SetPointUnitStr = data.SetPointUnitString;
            string DUTOutputSingalUnitStr = data.DUTOutputSingalUnitString;

            // The first nine values form three groups of tolerance, maximum error and status, for
            // reading error, hysteresis error and data difference in that order. Index 9 is the
            // subtype default name, index 10 the client version and index 11 the service condition
            // ID. Indexes 12 to 17 are the scale and mark, glass rod, internal scale and casing,
            // thermometer top, bulb and temperature fluid statuses, matching the key constants of
            // the same names.
            string[] reportdata = { 
            DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString,SetPointUnitStr), 
            DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfReadingError.ErrorStr, SetPointUnitStr), 
            DefaultValue.CheckItemStatus(data.TestItemOfIndicator.TestItemOfReadingError.TestItemStatus.ToString()), 
            DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString, SetPointUnitStr),
            DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr, SetPointUnitStr), 
            DefaultValue.CheckItemStatus(data.TestItemOfIndicator.TestItemOfHysteresisError.TestItemStatus.ToString()),  
            DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString, SetPointUnitStr),
            DefaultValue.SetUnit(data.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr, SetPointUnitStr), 
            DefaultValue.CheckItemStatus(data.TestItemOfIndicator.TestItemOfDataDifference.TestItemStatus.ToString()),
            data.UUTInfo.SubUUTType.DefaultName,
            Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.ClientVersion.ToString(),
            data.UUTInfo.ServiceCondition.ID.ToString(),
            DefaultValue.CheckItemStatus(data.TestItemOfScaleAndMark.TestItemStatus.ToString()),
            DefaultValue.CheckItemStatus(data.TestItemOfGlassRod.TestItemStatus.ToString()),
            DefaultValue.CheckItemStatus(data.TestItemOfInternalScaleAndCasing.TestItemStatus.ToString()),
            DefaultValue.CheckItemStatus(data.TestItemOfTopOfClinicalThermometer.TestItemStatus.ToString()),
            DefaultValue.CheckItemStatus(data.TestItemOfBulb.TestItemStatus.ToString()),
            DefaultValue.CheckItemStatus(data.TestItemOfTemperatureFluid.TestItemStatus.ToString()),
            DefaultValue.CheckItemStatus(data.TestItemOfLiquidBreak.TestItemStatus.ToString()),
            DefaultValue.CheckItemStatus(data.TestItemOfLiquidDrop.TestItemStatus.ToString()),
            DefaultValue.CheckItemStatus(data.TestItemOfLiquidFixed.TestItemStatus.ToString())
            };

            // Keys are matched to values by index. So key 10, VERSION from the base class, goes
            // with the client version, and key 11, UUT_SERVICECONDITION_ID, goes with the service
            // condition ID; reordering either array breaks that match.
            string[] reportkey = { TOLERANCE_OF_READING_STR, 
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
                   UUT_SERVICECONDITION_ID ,
                   TEST_ITEM_OF_SCALE_AND_MARK_RESULT,
                   TEST_ITEM_OF_GLASS_ROD_RESULT,
                   TEST_ITEM_OF_INTERNAL_SCALE_AND_CASING_RESULT,
                   TEST_ITEM_OF_TOP_OF_CLINICAL_THERMOMETER_RESULT,
                   TEST_ITEM_OF_BULB_RESULT,
                   TEST_ITEM_OF_TEMPERATURE_FLUID_RESULT               
               };
            // Example: a base report "B" gives "B┋" followed by the joined pairs. A null or empty
            // base report gives the joined pairs alone.
            var basereport = base.GetReport(record);
            return string.IsNullOrEmpty(basereport) ? ConnectKeysandValues(reportkey, reportdata) : basereport + "┋" + ConnectKeysandValues(reportkey, reportdata);
        }
    }
}
