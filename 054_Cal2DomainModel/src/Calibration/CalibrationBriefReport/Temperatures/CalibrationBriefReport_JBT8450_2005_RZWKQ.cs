/*
 * Produces the brief report for a thermal-expansion temperature controller record whose test data
 * is JBT8450_2005_TestData. GetReport reads the appearance, indicator, switch,
 * insulation-strength, insulation-resistance and thermal-simulation items and formats each as a
 * value. The values form an array that runs parallel to an array of this class's key constants,
 * and ConnectKeysandValues joins the two. The result follows the base reporter's output for the
 * same record, with GST_SPLIT_TOKEN between them. Several constants share names with the other
 * temperature reporters but hold different text; TOLERANCE_OF_HYSTERESIS_STR, for instance, is
 * "HysteresisE" here, so the written keys depend on which reporter handles the record.
 */
namespace Cal2.DomainModel.Calibration.CalibrationBriefReport.Temperatures
{
    /// <summary>
    /// JBT8450-2005热膨胀温控器检定规程简化报告器
    /// </summary>
    class CalibrationBriefReport_JBT8450_2005_RZWKQ : CalibrationBriefReportBase
    {
        #region 适用于JBT8450-2005热膨胀温控器检定规程报告项目
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的外观及各部件正常工作检查简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_APPEARANCE_CHECK = "Appearance";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的示值误差投产允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_READING_STR = "TOfReadingE";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的示值误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_READING_ERROR = "MaxReadingE";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的示值误差检定简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_READING_RESULT = "ReadingResult";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的回差投产允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_HYSTERESIS_STR = "HysteresisE";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的回差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_HYSTERESIS_ERROR = "MaxHysteresisE";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的回差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_HYSTERESIS_RESULT = "HysteresisResult";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的输入-输出误差允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_DIFFERENCE_STR = "TOfDifferenceE";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的输入-输出误差最大误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_DIFFERENCE_ERROR = "MaxDifferenceE";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的输入-输出误差检定简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_DIFFERENCE_RESULT = "DifferenceResult";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的绝缘电阻简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_INSULATION_RESISTANCE = "InsulationResistance";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的绝缘电阻值简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE="InsulationResistanceValue";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的设定值允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_SETPOINT = "TOfSetPoint";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的设定值示值误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_SETPOINT_ERROR = "SetPointE";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的设定值检定结果简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_SETPOINT_RESUTL = "SetPointResult";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的差动允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_DIFFERENTAL_GAP = "TOfDifferentialGap";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的差动误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_DIFFERENTAL_GAP_ERROR = "DifferentialGapE";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的差动检定简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_DIFFERENTAL_GAP_RESUTL = "DifferentialGapResult";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的绝缘强度简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_INSULATION_STRENGTH_RESULT = "InsulationStrengthResult";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的热模拟允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_THERMAL_SIMULATION = "TOfThermalSimulationE";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的热模拟误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_THERMAL_SIMULATION_ERROR = "MaxThermalSimulationE";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的热模拟检定简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_THERMAL_SIMULATION_RESULT = "ThermalSimulationResult";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的时间常数允许误差简化报告的新增字段
        /// </summary>
        public const string TOLERANCE_OF_TIME_CONSTANT = "TOfTimeConstantE";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的时间常数误差简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_TIME_CONSTANT_ERROR = "TimeConstantE";
        /// <summary>
        /// 适用于JBT8450-2005热膨胀温控器检定规程的时间常数检定简化报告的新增字段
        /// </summary>
        public const string TEST_ITEM_OF_TIME_CONSTANT_RESULT = "TimeConstantResult";
        #endregion
        /// <summary>
        /// 获取简化后的检定记录
        /// </summary>
        /// <param name="record">检定记录</param>
        /// <returns>简化后的保存xml</returns>
        public override string GetReport(CalibrationRecord record)
        {
            // A null record returns an empty string at once. Neither the test data nor
            // base.GetReport is touched.
            if (record == null)
                return string.Empty;
            // The as cast gives null for null TestData and for data of any other type. Only
            // JBT8450_2005_TestData records get past the next check.
            Calibration.TestData.Temperatures.JBT8450_2005_TestData testData = (record.TestData) as Calibration.TestData.Temperatures.JBT8450_2005_TestData;
            // This empty string also means no base fields are output for a record with another
            // data type.
            if (testData == null)
                return string.Empty;
            #region variables
            // Insulation resistance takes the unit stored on its own item, and its value at index
            // 20 is labelled with that unit. The time-constant pair gets no unit at all. All other
            // tolerances and errors use the set-point unit.
            string unitOfInsulationResistance = testData.TestItemOfInsulationResistance.Unit;
            // This unit is attached to the tolerances and errors of reading, hysteresis,
            // difference, set point, differential gap and thermal simulation.
            string unit = testData.SetPointUnitString;
            string analogOutputUnit = testData.DUTOutputSingalUnitString;
            
            // 27 values, paired by position with the 27 keys below. Index 0 is appearance. Indices
            // 1–9 are reading, hysteresis and difference, each as tolerance, error and status.
            // Index 10 is the client version from the global GlobalParam singleton and 11 is the
            // service-condition ID. Indices 12–17 are set point and differential gap, 18 is
            // insulation strength, 19–20 are insulation resistance status and value, 21–23 are
            // thermal simulation and 24–26 are time constant. The set-point result at 14 uses
            // TestItemOfSwitch.TestItemStatus, and the thermal-simulation result uses that item's
            // own status.
            string[] variableValues = new string[]
                                        {
                                            
                                            DefaultValue.CheckItemStatus(testData.TestItemOfAppearanceCheck.TestItemStatus.ToString()),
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
                                            DefaultValue.CheckItemStatus(testData.TestItemOfSwitch.TestItemStatus.ToString()),
                                            DefaultValue.SetUnit(testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString,unit),
                                            DefaultValue.SetUnit(testData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr,unit),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfSwitch.TestItemOfDifferentialGap.TestItemStatus.ToString()),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfInsulationStrength.TestItemStatus.ToString()),
                                            DefaultValue.CheckItemStatus(testData.TestItemOfInsulationResistance.TestItemStatus.ToString()),//TEST_ITEM_OF_INSULATION_RESISTANCE,
                                            DefaultValue.SetUnit(testData.TestItemOfInsulationResistance.Value, unitOfInsulationResistance),//TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE,
                                            DefaultValue.SetUnit(testData.TestItemOfThermalSimulation.TestItemOfThermalSimulationError.Tolerance.BindingString,unit),//TOLERANCE_OF_THERMAL_SIMULATION,
                                            DefaultValue.SetUnit(testData.TestItemOfThermalSimulation.TestItemOfThermalSimulationError.ErrorStr, unit),//TEST_ITEM_OF_THERMAL_SIMULATION_ERROR,
                                            DefaultValue.CheckItemStatus(testData.TestItemOfThermalSimulation.TestItemStatus.ToString()),//TEST_ITEM_OF_THERMAL_SIMULATION_RESULT,
                                            testData.TestItemOfThermalSimulation.TestItemOfTimeConstant.Tolerance.BindingString,//TOLERANCE_OF_TIME_CONSTANT,
                                            testData.TestItemOfThermalSimulation.TestItemOfTimeConstant.ErrorStr,//TEST_ITEM_OF_TIME_CONSTANT_ERROR
                                            DefaultValue.CheckItemStatus(testData.TestItemOfThermalSimulation.TestItemOfTimeConstant.TestItemStatus.ToString())//TEST_ITEM_OF_TIME_CONSTANT_RESULT

                                         };
            #endregion
            #region keys
            // This order must mirror variableValues exactly, and the trailing comments in the
            // values array name the key each entry pairs with. The insulation-strength key comes
            // before the two insulation-resistance keys because the values list the strength
            // status first; swapping only one array would write the strength result under the
            // resistance key. VERSION and UUT_SERVICECONDITION_ID come from the base type.
            string[] keys = new string[]
                                            {
                                                TEST_ITEM_OF_APPEARANCE_CHECK,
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
                                                TEST_ITEM_OF_INSULATION_STRENGTH_RESULT,TEST_ITEM_OF_INSULATION_RESISTANCE,TEST_ITEM_OF_INSULATION_RESISTANCE_VALUE,
                                                TOLERANCE_OF_THERMAL_SIMULATION,TEST_ITEM_OF_THERMAL_SIMULATION_ERROR,TEST_ITEM_OF_THERMAL_SIMULATION_RESULT,
                                                TOLERANCE_OF_TIME_CONSTANT,TEST_ITEM_OF_TIME_CONSTANT_ERROR,TEST_ITEM_OF_TIME_CONSTANT_RESULT
                                            };
            #endregion
            //获取基类的项
            string baseReport = base.GetReport(record);
            // When the base reporter gives nothing, no separator is written, so the output does
            // not start with a bare GST_SPLIT_TOKEN.
            if (string.IsNullOrEmpty(baseReport))
            {
                // The base report is empty, so only this reporter's 27 pairs are returned.
                return ConnectKeysandValues(keys, variableValues);
            }
            // The base fields come first, then the separator, then the 27 pairs. For example, a
            // base output "B" gives "B" + GST_SPLIT_TOKEN + the joined pairs.
            return baseReport + GST_SPLIT_TOKEN + ConnectKeysandValues(keys, variableValues);
        }
    }
}
