/*
 * Produces the brief key–value report for a digital thermometer calibration record. GetReport
 * casts the record's test data to DigitalThermometerTestData and reads three groups of items: the
 * indicator's display readings, the switch's set-point items and the indicator's analog-output
 * items. Each item becomes a tolerance, a measured error and a status result. The values go into
 * one array and the matching key constants into another, built in the same order and passed
 * together to ConnectKeysandValues. That text is placed after the base reporter's output for the
 * same record, with GST_SPLIT_TOKEN between them, so the base class's fields always come first.
 */
namespace Cal2.DomainModel.Calibration.CalibrationBriefReport.Temperatures
{
    /// <summary>
    /// 数显温度计检定规程简化报告器
    /// </summary>
    class CalibrationBriefReport_DigitalThermometer : CalibrationBriefReportBase
    {
        #region 适用于数显温度计检定规程报告项目
        /// <summary>
        /// 适用于数显温度计检定规程的外观及各部件正常工作检查简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_APPEARANCE_CHECK = "Appearance";
        /// <summary>
        /// 适用于数显温度计检定规程的示值误差投产允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_READING_STR = "TOfReadingE";
        /// <summary>
        /// 适用于数显温度计检定规程的示值误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_READING_ERROR = "MaxReadingE";
        /// <summary>
        /// 适用于数显温度计检定规程的示值误差检定简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_READING_RESULT = "ReadingResult";
        /// <summary>
        /// 适用于数显温度计检定规程的回差投产允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_HYSTERESIS_STR = "TOfHysteresisE";
        /// <summary>
        /// 适用于数显温度计检定规程的回差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_HYSTERESIS_ERROR = "MaxHysteresisE";
        /// <summary>
        /// 适用于数显温度计检定规程的回差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_HYSTERESIS_RESULT = "HysteresisResult";
        /// <summary>
        /// 适用于数显温度计检定规程的输入-输出误差允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_DIFFERENCE_STR = "TOfDifferenceE";
        /// <summary>
        /// 适用于数显温度计检定规程的输入-输出误差最大误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_DIFFERENCE_ERROR = "MaxDifferenceE";
        /// <summary>
        /// 适用于数显温度计检定规程的输入-输出误差检定简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_DIFFERENCE_RESULT = "DifferenceResult";
        /// <summary>
        /// 适用于数显温度计检定规程的绝缘电阻简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_INSULATION_RESISTANCE = "InsulationResistance";
        /// <summary>
        /// 适用于数显温度计检定规程的绝缘电阻值简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE="InsulationResistanceValue";
        /// <summary>
        /// 适用于数显温度计检定规程的设定值允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_SETPOINT = "TOfSetPoint";
        /// <summary>
        /// 适用于数显温度计检定规程的设定值示值误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_SETPOINT_ERROR = "SetPointE";
        /// <summary>
        /// 适用于数显温度计检定规程的设定值检定结果简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_SETPOINT_RESUTL = "SetPointResult";
        /// <summary>
        /// 适用于数显温度计检定规程的差动允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_DIFFERENTAL_GAP = "TOfDifferentialGap";
        /// <summary>
        /// 适用于数显温度计检定规程的差动误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_DIFFERENTAL_GAP_ERROR = "DifferentialGapE";
        /// <summary>
        /// 适用于数显温度计检定规程的差动检定简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_DIFFERENTAL_GAP_RESUTL = "DifferentialGapResult";
        /// <summary>
        /// 适用于数显温度计检定规程的差动重复性允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_REPEATABILITY_DIFFERENTAL_GAP = "TOfRepDifferentialGap";
        /// <summary>
        /// 适用于数显温度计检定规程的差动重复性误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_REPEATABILITY_DIFFERENTAL_GAP_ERROR = "RepDifferentialGapE";
        /// <summary>
        /// 适用于数显温度计检定规程的差动重复性检定简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_REPEATABILITY_DIFFERENTAL_GAP_RESUTL = "RepDifferentialGapResult";
        /// <summary>
        /// 适用于数显温度计检定规程的恒温工作时间下读数波动简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_THERMALSTABILITY_STABILITY_GAP_RESUTL = "ThermalStability";
        #endregion
        #region 模拟量新增
        /// <summary>
        /// 适用于数显温度计检定规程的示值误差投产允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_ANALOGOUTPUT_READING_STR = "TOfAnalogOutputReadingE";
        /// <summary>
        /// 适用于数显温度计检定规程的示值误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_ANALOGOUTPUT_READING_ERROR = "AnalogOutputMaxReadingE";
        /// <summary>
        /// 适用于数显温度计检定规程的示值误差检定简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_ANALOGOUTPUT_READING_RESULT = "AnalogOutputReadingResult";
        /// <summary>
        /// 适用于数显温度计检定规程的回差投产允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_ANALOGOUTPUT_HYSTERESIS_STR = "TOfAnalogOutputHysteresisE";
        /// <summary>
        /// 适用于数显温度计检定规程的回差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_ANALOGOUTPUT_HYSTERESIS_ERROR = "AnalogOutputMaxHysteresisE";
        /// <summary>
        /// 适用于数显温度计检定规程的回差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_ANALOGOUTPUT_HYSTERESIS_RESULT = "AnalogOutputHysteresisResult";
        /// <summary>
        /// 适用于数显温度计检定规程的输入-输出误差允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_ANALOGOUTPUT_DIFFERENCE_STR = "TOfAnalogOutputDifferenceE";
        /// <summary>
        /// 适用于数显温度计检定规程的输入-输出误差最大误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_ANALOGOUTPUT_DIFFERENCE_ERROR = "AnalogOutputMaxDifferenceE";
        /// <summary>
        /// 适用于数显温度计检定规程的输入-输出误差检定简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_ANALOGOUTPUT_DIFFERENCE_RESULT = "AnalogOutputDifferenceResult";
        /// <summary>
        /// 适用于数显温度计检定规程的角度调整偏差误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_ANGULAR_ADJUSTMENT_ERROR = "AngularAdjustmentE";
        /// <summary>
        /// 适用于数显温度计检定规程的角度调整偏差检定结果简化报告的新增字段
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
            // A null record gives an empty string before any field is read. base.GetReport is not
            // called in this case, so the caller gets no base fields either, not just no
            // thermometer fields.
            if (record == null)
                return string.Empty;
            // The as cast yields null when TestData is null or belongs to any other procedure's
            // data type. The next check turns that into an empty report, so this reporter only
            // handles DigitalThermometerTestData.
            Calibration.TestData.Temperatures.DigitalThermometerTestData testData = (record.TestData) as Calibration.TestData.Temperatures.DigitalThermometerTestData;
            // Returning here also skips base.GetReport. A record with the wrong data type
            // therefore produces an entirely empty string rather than a base-only report.
            if (testData == null)
                return string.Empty;
            // The set-point unit is read once and attached to every tolerance and error string
            // that is not analog output. That covers reading, hysteresis, input-output difference,
            // set point, differential gap and switch repeatability, at indices 0–7 and 11–16 and
            // 26–27 of variableValues.
            string unit = testData.SetPointUnitString;
            // The output-signal unit is applied only to the three analog-output groups, indices
            // 17–25. Every other value that carries a unit uses the set-point unit instead, so a
            // new analog-output entry must take analogOutputUnit to match its neighbours.
            string analogOutputUnit = testData.DUTOutputSingalUnitString;
            #region variables
            // The arrays are paired by position: each value sits at the index of its key in keys
            // below, and both hold 29 entries. Indices 0–8 are the reading, hysteresis and
            // difference groups, each as tolerance, error and status. Index 9 is the client
            // version from the global GlobalParam singleton, which reflects the running client
            // rather than the record. Index 10 is the service-condition ID, 11–16 are set point
            // and differential gap, 17–25 are analog output, and 26–28 are switch repeatability.
            string[] variableValues = new string[]
                                        {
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
                                            DefaultValue.SetUnit(testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString,unit),
                                            DefaultValue.SetUnit(testData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr,unit),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfSwitch.TestItemOfDifferentialGap.TestItemStatus.ToString()),
                                            DefaultValue.SetUnit(testData.TestItemOfIndicator.TestItemOfError_AnalogOutput.Tolerance.BindingString, analogOutputUnit),
                                            DefaultValue.SetUnit(testData.TestItemOfIndicator.TestItemOfError_AnalogOutput.ErrorStr, analogOutputUnit),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfIndicator.TestItemOfError_AnalogOutput.TestItemStatus.ToString()),
                                            DefaultValue.SetUnit(testData.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput.Tolerance.BindingString, analogOutputUnit),
                                            DefaultValue.SetUnit(testData.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput.ErrorStr, analogOutputUnit),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput.TestItemStatus.ToString()),
                                            DefaultValue.SetUnit(testData.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput.Tolerance.BindingString, analogOutputUnit),
                                            DefaultValue.SetUnit(testData.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput.ErrorStr, analogOutputUnit),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput.TestItemStatus.ToString()),
                                            DefaultValue.SetUnit(testData.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.Tolerance.BindingString,unit),
                                            DefaultValue.SetUnit(testData.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.ErrorStr,unit),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.TestItemStatus.ToString())
                                         };
            #endregion
            #region keys
            // These keys must mirror variableValues entry by entry; adding or moving one here
            // without the same change there shifts every later key onto the wrong value. VERSION
            // and UUT_SERVICECONDITION_ID are not declared in this class and come from the base
            // type. The analog-output keys have their own names, for example
            // "AnalogOutputMaxReadingE" beside "MaxReadingE", so both reading groups can appear in
            // one report. TOLERANCE_OF_HYSTERESIS_STR is "TOfHysteresisE" here, which differs from
            // the text the other temperature reporters use for the same constant name.
            string[] keys = new string[]
                                            {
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
                                                //模拟量
                                                TOLERANCE_OF_ANALOGOUTPUT_READING_STR,TEST_ITEM_OF_ANALOGOUTPUT_READING_ERROR,TOLERANCE_OF_ANALOGOUTPUT_READING_RESULT,
                                                TOLERANCE_OF_ANALOGOUTPUT_HYSTERESIS_STR,TEST_ITEM_OF_ANALOGOUTPUT_HYSTERESIS_ERROR,TOLERANCE_OF_ANALOGOUTPUT_HYSTERESIS_RESULT,
                                                TOLERANCE_OF_ANALOGOUTPUT_DIFFERENCE_STR,TEST_ITEM_OF_ANALOGOUTPUT_DIFFERENCE_ERROR,TOLERANCE_OF_ANALOGOUTPUT_DIFFERENCE_RESULT,
                                                TOLERANCE_OF_REPEATABILITY_DIFFERENTAL_GAP,TEST_ITEM_OF_REPEATABILITY_DIFFERENTAL_GAP_ERROR,TEST_ITEM_OF_REPEATABILITY_DIFFERENTAL_GAP_RESUTL
                                            };
            #endregion
            //获取基类的项
            string baseReport = base.GetReport(record);
            // When the base class contributes nothing, the separator is left out. Without this
            // check the output would begin with a bare GST_SPLIT_TOKEN and nothing before it.
            if (string.IsNullOrEmpty(baseReport))
            {
                // The base report was null or empty, so only the 29 digital thermometer pairs are
                // returned.
                return ConnectKeysandValues(keys, variableValues);
            }
            // The base fields come first, then the separator, then the 29 pairs. For example, a
            // base report "B" gives "B" + GST_SPLIT_TOKEN + the joined pairs.
            return baseReport + GST_SPLIT_TOKEN + ConnectKeysandValues(keys, variableValues);
        }
    }
}
