/*
 * Produces the brief report for bimetallic thermometer records, accepting two test-data types:
 * JJG226_2001_TestData and JJF1908_2021_TestData. GetReport picks a branch with is tests. Each
 * branch builds a 26-entry value array and a key array listing the same 26 keys in the same order.
 * It joins them with ConnectKeysandValues and places the result after the base reporter's output,
 * separated by GST_SPLIT_TOKEN. The JJF1908 branch reads no thermal-stability or
 * switch-repeatability items and fills those positions with DefaultValue.CheckItemStatus(""), so
 * records of either type output the same key set. Any other data type returns an empty string
 * without base fields.
 */
namespace Cal2.DomainModel.Calibration.CalibrationBriefReport.Temperatures
{
    /// <summary>
    /// JJG226-2001双金属温度计检定规程简化报告器
    /// </summary>
    class CalibrationBriefReport_JJG226_2001_SJSWDJ : CalibrationBriefReportBase
    {
        #region 适用于JJG226-2001双金属温度计检定规程报告项目
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的外观及各部件正常工作检查简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_APPEARANCE_CHECK = "Appearance";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的示值误差投产允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_READING_STR = "TOfReadingE";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的示值误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_READING_ERROR = "MaxReadingE";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的示值误差检定简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_READING_RESULT = "ReadingResult";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的回差投产允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_HYSTERESIS_STR = "HysteresisE";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的回差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_HYSTERESIS_ERROR = "MaxHysteresisE";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的回差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_HYSTERESIS_RESULT = "HysteresisResult";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的输入-输出误差允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_DIFFERENCE_STR = "TOfDifferenceE";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的输入-输出误差最大误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_DIFFERENCE_ERROR = "MaxDifferenceE";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的输入-输出误差检定简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_DIFFERENCE_RESULT = "DifferenceResult";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的绝缘电阻简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_INSULATION_RESISTANCE = "InsulationResistance";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的绝缘电阻值简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE="InsulationResistanceValue";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的设定值允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_SETPOINT = "TOfSetPoint";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的设定值示值误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_SETPOINT_ERROR = "SetPointE";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的设定值检定结果简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_SETPOINT_RESUTL = "SetPointResult";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的差动允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_DIFFERENTAL_GAP = "TOfDifferentialGap";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的差动误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_DIFFERENTAL_GAP_ERROR = "DifferentialGapE";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的差动检定简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_DIFFERENTAL_GAP_RESUTL = "DifferentialGapResult";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的差动重复性允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_REPEATABILITY_DIFFERENTAL_GAP = "TOfRepDifferentialGap";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的差动重复性误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_REPEATABILITY_DIFFERENTAL_GAP_ERROR = "RepDifferentialGapE";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的差动重复性检定简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_REPEATABILITY_DIFFERENTAL_GAP_RESUTL = "RepDifferentialGapResult";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的恒温工作时间下读数波动简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_THERMALSTABILITY_STABILITY_GAP_RESUTL = "ThermalStability";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的角度调整偏差误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_ANGULAR_ADJUSTMENT_ERROR = "AngularAdjustmentE";
        /// <summary>
        /// 适用于JJG226-2001双金属温度计检定规程的角度调整偏差检定结果简化报告的新增字段
        /// </summary>
        public const string TTEST_ITEM_OF_ANGULAR_ADJUSTMENT_RESULT = "AngularAdjustmentResult";
        #endregion
        /// <summary>
        /// 获取简化后的检定记录
        /// </summary>
        /// <param name="record">检定记录</param>
        /// <returns>简化后的保存xml</returns>
        public override string GetReport(CalibrationRecord record)
        {
            // A null record or null TestData returns an empty string without calling
            // base.GetReport. Null TestData would fail both is tests below and reach the final
            // else anyway; this check gives the same empty result sooner.
            if (record == null || record.TestData == null)
                return string.Empty;
            // JJG226_2001_TestData records take this branch, which reads every reported item from
            // the data, including thermal stability and switch repeatability.
            if (record.TestData is Calibration.TestData.Temperatures.JJG226_2001_TestData)
            {
                // The is test just succeeded on the same value, so this cast yields a non-null
                // testData.
                Calibration.TestData.Temperatures.JJG226_2001_TestData testData = (record.TestData) as Calibration.TestData.Temperatures.JJG226_2001_TestData;
                if (testData == null)
                    return string.Empty;
                #region variables
                // Insulation resistance and angular adjustment each use the unit stored on their
                // own item. The set-point unit below applies to the indicator and switch
                // tolerances and errors.
                string unitOfInsulationResistance = testData.TestItemOfInsulationResistance.Unit;
                string unit = testData.SetPointUnitString;
                // This unit labels the angular adjustment value at index 21 of variableValues; its
                // status at index 22 has no unit.
                string unitOfAngularAjustment = testData.TestItemOfAngularAdjustmentError.Unit;
                // 26 values, paired by position with the keys below. Index 0 is appearance and 1–2
                // are insulation resistance status and value. Indices 3–11 are reading, hysteresis
                // and difference, each as tolerance, error and status. Index 12 is the client
                // version from the global GlobalParam singleton and 13 is the service-condition
                // ID. Indices 14–19 are set point and differential gap, 20 is thermal stability,
                // 21–22 are angular adjustment value and status, and 23–25 are switch
                // repeatability. Insulation resistance sits right after appearance here, whereas
                // the thermal-expansion reporter puts it near the end.
                string[] variableValues = new string[]
                                        {
                                            DefaultValue.CheckItemStatus(testData.TestItemOfAppearanceCheck.TestItemStatus.ToString()),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfInsulationResistance.TestItemStatus.ToString()),//TEST_ITEM_OF_INSULATION_RESISTANCE,
                                            DefaultValue.SetUnit(testData.TestItemOfInsulationResistance.Value, unitOfInsulationResistance),//TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE,
                                            DefaultValue.SetUnit(testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString, unit),
                                            DefaultValue.SetUnit(testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr,unit),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfIndicator.TestItemOfReadingError.TestItemStatus.ToString()),
                                            DefaultValue.SetUnit(testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString, unit),
                                            DefaultValue.SetUnit(testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr,unit),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfIndicator.TestItemOfHysteresisError.TestItemStatus.ToString()),
                                            DefaultValue.SetUnit(testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString, unit),
                                            DefaultValue.SetUnit(testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr,unit),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfIndicator.TestItemOfDataDifference.TestItemStatus.ToString()),
                                            TestConfiguration.GlobalParam.Instance.ClientVersion.ToString(),
                                            testData.UUTInfo.ServiceCondition.ID.ToString(),
                                            DefaultValue.SetUnit(testData.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString,unit),
                                            DefaultValue.SetUnit(testData.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr, unit),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfSwitch.TestItemOfSetPointError.TestItemStatus.ToString()),
                                            DefaultValue.SetUnit(testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString, unit),
                                            DefaultValue.SetUnit(testData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr, unit),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfSwitch.TestItemOfDifferentialGap.TestItemStatus.ToString()),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfThermalStability.TestItemStatus.ToString()),
                                            DefaultValue.SetUnit(testData.TestItemOfAngularAdjustmentError.Value, unitOfAngularAjustment),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfAngularAdjustmentError.TestItemStatus.ToString()),
                                            DefaultValue.SetUnit(testData.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.Tolerance.BindingString,unit),
                                            DefaultValue.SetUnit(testData.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.ErrorStr,unit),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.TestItemStatus.ToString())
                                         };
                #endregion
                #region keys
                // Key order mirrors variableValues entry by entry. The angular adjustment keys at
                // 21–22 sit between thermal stability and the repeatability group. The JJF1908
                // branch repeats this exact list against its own values, so moving a key means the
                // same move in this list, in the other branch's list and in both value arrays.
                // VERSION and UUT_SERVICECONDITION_ID come from the base type.
                string[] keys = new string[]
                                            {
                                                TEST_ITEM_OF_APPEARANCE_CHECK,
                                                TEST_ITEM_OF_INSULATION_RESISTANCE,TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE,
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
                                                UUT_SERVICECONDITION_ID,
                                                TOLERANCE_OF_SETPOINT,TEST_ITEM_OF_SETPOINT_ERROR,TEST_ITEM_OF_SETPOINT_RESUTL,
                                                TOLERANCE_OF_DIFFERENTAL_GAP,TEST_ITEM_OF_DIFFERENTAL_GAP_ERROR,TEST_ITEM_OF_DIFFERENTAL_GAP_RESUTL,
                                                TEST_ITEM_OF_THERMALSTABILITY_STABILITY_GAP_RESUTL,
                                                TEST_ITEM_OF_ANGULAR_ADJUSTMENT_ERROR,TTEST_ITEM_OF_ANGULAR_ADJUSTMENT_RESULT,
                                                TOLERANCE_OF_REPEATABILITY_DIFFERENTAL_GAP,TEST_ITEM_OF_REPEATABILITY_DIFFERENTAL_GAP_ERROR,TEST_ITEM_OF_REPEATABILITY_DIFFERENTAL_GAP_RESUTL
                                            };
                #endregion
                //获取基类的项
                string baseReport = base.GetReport(record);
                // An empty base report means no separator, so the output starts directly with the
                // appearance pair.
                if (string.IsNullOrEmpty(baseReport))
                {
                    // The base report is empty, so only this branch's 26 pairs are returned.
                    return ConnectKeysandValues(keys, variableValues);
                }
                // The base fields come first, then GST_SPLIT_TOKEN, then the 26 pairs. For
                // example, a base output "B" gives "B" + GST_SPLIT_TOKEN + the joined pairs.
                return baseReport + GST_SPLIT_TOKEN + ConnectKeysandValues(keys, variableValues);
            }
            else if (record.TestData is Calibration.TestData.Temperatures.JJF1908_2021_TestData)
            {
                // The is test above guarantees the cast succeeds, which is why this branch reads
                // testData without a null check.
                Calibration.TestData.Temperatures.JJF1908_2021_TestData testData = (record.TestData) as Calibration.TestData.Temperatures.JJF1908_2021_TestData;

                #region variables
                // The units come from the same sources as in the first branch. Insulation
                // resistance and angular adjustment use their own items' units, and the indicator
                // and switch strings use the set-point unit.
                string unitOfInsulationResistance = testData.TestItemOfInsulationResistance.Unit;
                string unit = testData.SetPointUnitString;
                string unitOfAngularAjustment = testData.TestItemOfAngularAdjustmentError.Unit;
                // Same 26 positions as the first branch, so the shared key list lines up. The
                // indicator and switch tolerances and errors go through
                // DefaultValue.SetEmptyDefaultValue with the set-point unit instead of SetUnit.
                // Insulation resistance and angular adjustment still use SetUnit. Thermal
                // stability (index 20) and switch repeatability (23–25) are not read from this
                // data type. They hold DefaultValue.CheckItemStatus(""), which keeps the array at
                // 26 so angular adjustment stays at 21–22.
                string[] variableValues = new string[]
                                        {
                                            DefaultValue.CheckItemStatus(testData.TestItemOfAppearanceCheck.TestItemStatus.ToString()),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfInsulationResistance.TestItemStatus.ToString()),//TEST_ITEM_OF_INSULATION_RESISTANCE,
                                            DefaultValue.SetUnit(testData.TestItemOfInsulationResistance.Value, unitOfInsulationResistance),//TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE,
                                            DefaultValue.SetEmptyDefaultValue(testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString, unit),
                                            DefaultValue.SetEmptyDefaultValue(testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr,unit),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfIndicator.TestItemOfReadingError.TestItemStatus.ToString()),
                                            DefaultValue.SetEmptyDefaultValue(testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString, unit),
                                            DefaultValue.SetEmptyDefaultValue(testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr,unit),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfIndicator.TestItemOfHysteresisError.TestItemStatus.ToString()),
                                            DefaultValue.SetEmptyDefaultValue(testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString, unit),
                                            DefaultValue.SetEmptyDefaultValue(testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr,unit),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfIndicator.TestItemOfDataDifference.TestItemStatus.ToString()),
                                            TestConfiguration.GlobalParam.Instance.ClientVersion.ToString(),
                                            testData.UUTInfo.ServiceCondition.ID.ToString(),
                                            DefaultValue.SetEmptyDefaultValue(testData.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString,unit),
                                            DefaultValue.SetEmptyDefaultValue(testData.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr, unit),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfSwitch.TestItemOfSetPointError.TestItemStatus.ToString()),
                                            DefaultValue.SetEmptyDefaultValue(testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString, unit),
                                            DefaultValue.SetEmptyDefaultValue(testData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr, unit),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfSwitch.TestItemOfDifferentialGap.TestItemStatus.ToString()),
                                            DefaultValue.CheckItemStatus(""),
                                            DefaultValue.SetUnit(testData.TestItemOfAngularAdjustmentError.Value, unitOfAngularAjustment),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfAngularAdjustmentError.TestItemStatus.ToString()),
                                            DefaultValue.CheckItemStatus(""),
                                            DefaultValue.CheckItemStatus(""),
                                            DefaultValue.CheckItemStatus("")
                                         };
                #endregion
                #region keys
                // This list is identical to the first branch's key list. Both pair with value
                // arrays of the same layout, so a change to one list or layout needs the matching
                // change in the other branch.
                string[] keys = new string[]
                                            {
                                                TEST_ITEM_OF_APPEARANCE_CHECK,
                                                TEST_ITEM_OF_INSULATION_RESISTANCE,TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE,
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
                                                UUT_SERVICECONDITION_ID,
                                                TOLERANCE_OF_SETPOINT,TEST_ITEM_OF_SETPOINT_ERROR,TEST_ITEM_OF_SETPOINT_RESUTL,
                                                TOLERANCE_OF_DIFFERENTAL_GAP,TEST_ITEM_OF_DIFFERENTAL_GAP_ERROR,TEST_ITEM_OF_DIFFERENTAL_GAP_RESUTL,
                                                TEST_ITEM_OF_THERMALSTABILITY_STABILITY_GAP_RESUTL,
                                                TEST_ITEM_OF_ANGULAR_ADJUSTMENT_ERROR,TTEST_ITEM_OF_ANGULAR_ADJUSTMENT_RESULT,
                                                TOLERANCE_OF_REPEATABILITY_DIFFERENTAL_GAP,TEST_ITEM_OF_REPEATABILITY_DIFFERENTAL_GAP_ERROR,TEST_ITEM_OF_REPEATABILITY_DIFFERENTAL_GAP_RESUTL
                                            };
                #endregion
                //获取基类的项
                string baseReport = base.GetReport(record);
                // When the base reporter gives nothing, the separator is dropped so the output
                // does not begin with GST_SPLIT_TOKEN.
                if (string.IsNullOrEmpty(baseReport))
                {
                    // The base report is empty, so only the 26 JJF1908 pairs are returned,
                    // including the four filled by CheckItemStatus("").
                    return ConnectKeysandValues(keys, variableValues);
                }
                // The base fields come first, then the separator, then the 26 pairs, in the same
                // shape as the JJG226 branch's output.
                return baseReport + GST_SPLIT_TOKEN + ConnectKeysandValues(keys, variableValues);
            }
            else
                return string.Empty;
        }
    }
}
