/*
 * Turns a JJF 1626-2017 blood pressure simulator calibration record into a list of NPOIValue cell
 * writes (sheet name, row, column, value), which the base export class places into the certificate
 * workbook. Each override fills one area. The config-info and result-info overrides first take the
 * base class's list and then append to it. The UUT index, test item and test data overrides start
 * from an empty list. Set-point tables get one row per non-null entry. Pressure readings from each
 * cycle go into their own block, spaced 35 rows apart, and the per-point summary rows start at row
 * 130.
 */
using System;
using System.Collections.Generic;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestItem;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Tags the exporter with its short and full names, its standard code, its JJF standard type,
    /// and the JJF1626_2017 template identifier cast to int.
    /// </summary>
    [ExportedExportData(Name = "1626-2017", FullName = "JJF 1626-2017", EnumIdentifyConstants = (int)CalibrationTemplates.JJF1626_2017, Type = StandardType.JJF, Code = "JJF 1626-2017")]
    public class JJF1626_2017_ExportData : PressureExportDataBase
    {
        /// <summary>
        /// First row of the pressure reading blocks in GetData_TestDataInfo. Elsewhere its value 24
        /// is also passed as a column number.
        /// </summary>
        const int FIRSTLINE = 24;
        /// <summary>
        /// Row distance between the blocks of successive cycles, and the extra shift for cycles 4
        /// and 5. Its value 35 is also passed as a column number in the repeatability table.
        /// </summary>
        const int INTERVALSROWNUMBER = 35;
        /// <summary>
        /// First row of the per-set-point summary table in GetData_TestDataInfo.
        /// </summary>
        const int FINALRESULTROWNUMBER = 130;

        /// <summary>
        /// Adds the set point counts of the simulated-range, repeatability and pulse-rate test
        /// items at rows 84–86, column 8, of the info sheet. A missing item writes 0, so each of
        /// the three cells gets a number. If there is no record, or its profile is not a
        /// BloodPressureSimulatorCalibrationProfile, the base list comes back unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            var values = base.GetInfo_CalibrationInfo_ConfigInfo();

            // This local holds TestData. Inside this method it hides the inherited CalRecord
            // member, which GetInfo_UUTInfo_UUTIndexInfo reads.
            var CalRecord = TestData;
            if (CalRecord != null)
            {
                var profile = CalRecord.Profile as BloodPressureSimulatorCalibrationProfile;
                if (profile != null)
                {
                    if (profile.TestItemOfSimulateBloodPressureRange != null)
                        values.Add(new NPOIValue(InfoSheetName, 84, 8, profile.TestItemOfSimulateBloodPressureRange.SetPointNumber));
                    else
                        values.Add(new NPOIValue(InfoSheetName, 84, 8, 0));
                    if (profile.TestItemOfBloodRepeatability != null)
                        values.Add(new NPOIValue(InfoSheetName, 85, 8, profile.TestItemOfBloodRepeatability.SetPointNumber));
                    else
                        values.Add(new NPOIValue(InfoSheetName, 85, 8, 0));
                    if (profile.TestItemOfPulseRateError != null)
                        values.Add(new NPOIValue(InfoSheetName, 86, 8, profile.TestItemOfPulseRateError.SetPointNumber));
                    else
                        values.Add(new NPOIValue(InfoSheetName, 86, 8, 0));
                }
            }

            return values;
        }

        /// <summary>
        /// When TestData is a JJF1626_2017_TestData, it appends the setting text of seven test
        /// items down column 20 at every other row from 7 to 19. It also writes two notes in column
        /// 21 and the overall result at row 28. For any other record type only the base values are
        /// returned.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var values = base.GetInfo_CalibrationResultInfo();
            var localRecipe = TestData as JJF1626_2017_TestData;
            if (localRecipe != null)
            {
                values.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(localRecipe.TestItemOfAppearanceCheckWithCode)));
                values.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(localRecipe.TestItemOfStaticRangeCheckWithCode)));
                values.Add(new NPOIValue(InfoSheetName, 11, 20, GetCalItemSettingTxt(localRecipe.TestItemOfReadingErrorWithCode)));
                values.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(localRecipe.TestItemOfSimulateBloodPressureRangeWithCode)));
                values.Add(new NPOIValue(InfoSheetName, 15, 20, GetCalItemSettingTxt(localRecipe.TestItemOfRepeatabilityWithCode)));
                values.Add(new NPOIValue(InfoSheetName, 17, 20, GetCalItemSettingTxt(localRecipe.TestItemOfPulseRateErrorWithCode)));
                values.Add(new NPOIValue(InfoSheetName, 19, 20, GetCalItemSettingTxt(localRecipe.TestItemOfAirTightnessWithCode)));

                // Note is read without a null check, so the appearance and static range items must
                // exist whenever the record is of this type.
                values.Add(new NPOIValue(InfoSheetName, 7, 21, localRecipe.TestItemOfAppearanceCheckWithCode.Note));
                values.Add(new NPOIValue(InfoSheetName, 9, 21, localRecipe.TestItemOfStaticRangeCheckWithCode.Note));
                values.Add(new NPOIValue(InfoSheetName, 28, 20, GetCalItemSettingTxt(localRecipe.TestResultWithCode)));
            }

            return values;
        }

        /// <summary>
        /// Builds a fresh list without calling the base method. It writes the UUT's characteristics
        /// down column 3 at every other row from 3 to 25. CalRecord must be set, because its
        /// UUTInfo is read directly. If the UUT info is not a BloodPressureSimulatorInfo, the list
        /// stays empty.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var values = new List<NPOIValue>();

            var uutInfo = CalRecord.UUTInfo as BloodPressureSimulatorInfo;
            if (uutInfo != null)
            {
                values.Add(new NPOIValue(InfoSheetName, 3, 3, uutInfo.ServiceCondition));
                values.Add(new NPOIValue(InfoSheetName, 5, 3, uutInfo.SensorType));
                // The range is written whole, and then its lower bound, upper bound and unit are
                // written separately. The ?. chains write null when any link is missing.
                values.Add(new NPOIValue(InfoSheetName, 7, 3, uutInfo.Range));
                values.Add(new NPOIValue(InfoSheetName, 9, 3, uutInfo.Range?.Down?.P));
                values.Add(new NPOIValue(InfoSheetName, 11, 3, uutInfo.Range?.Up?.P));
                values.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.Range?.Unit));
                values.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfo.Resolution));
                // Accuracy is dereferenced without ?., so it must be non-null here.
                values.Add(new NPOIValue(InfoSheetName, 17, 3, uutInfo.Accuracy.FSPercent));

                // The extended info can be absent, and then these four cells receive null.
                values.Add(new NPOIValue(InfoSheetName, 19, 3, uutInfo.BloodPressureSimulatorExtendInfo?.RepetitiveTolerance));
                values.Add(new NPOIValue(InfoSheetName, 21, 3, uutInfo.BloodPressureSimulatorExtendInfo?.PulseRateErrorRD));
                values.Add(new NPOIValue(InfoSheetName, 23, 3, uutInfo.BloodPressureSimulatorExtendInfo?.PulseRateErrorConst));
                values.Add(new NPOIValue(InfoSheetName, 25, 3, uutInfo.BloodPressureSimulatorExtendInfo?.GasTightness));
            }

            return values;
        }

        /// <summary>
        /// Fills the test item sheet for a JJF1626_2017_TestData; any other type yields an empty
        /// list. Summary blocks for static range, air tightness, repeatability, pulse rate and
        /// failure reasons sit in columns 1–8 from row 2, and air tightness pressures sit in
        /// columns 12–15. Three set-point tables then follow, each starting at row 2: pulse rate in
        /// columns 19–25, repeatability in 30–44, and simulated range in 49–52.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var values = new List<NPOIValue>();

            var testData = testDataBase as JJF1626_2017_TestData;
            if (testData != null)
            {

                //尺寸、量程检查区域坐标
                values.Add(new NPOIValue(sheetName, 2, 1, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheckWithCode)));
                values.Add(new NPOIValue(sheetName, 4, 1, GetCalItemSettingTxt(testData.TestItemOfStaticRangeCheckWithCode)));
                // Several quantities are written twice, once without their unit through
                // ConvertToStringWithoutUnit and once as the raw string. For example, the maximum
                // static error goes to row 6 without its unit and to row 10 with it.
                values.Add(new NPOIValue(sheetName, 6, 1, ConvertToStringWithoutUnit(testData.MaxIndicatingOfStaticPressureErrorStr)));
                values.Add(new NPOIValue(sheetName, 8, 1, GetCalItemSettingTxt(testData.TestItemOfReadingErrorWithCode)));
                values.Add(new NPOIValue(sheetName, 10, 1, testData.MaxIndicatingOfStaticPressureErrorStr));
                values.Add(new NPOIValue(sheetName, 12, 1, testData.ToleranceOfStaticPressureStr));
                values.Add(new NPOIValue(sheetName, 14, 1, ConvertToStringWithoutUnit(testData.ToleranceOfStaticPressureStr)));


                //气密性检查区域坐标
                values.Add(new NPOIValue(sheetName, 2, 3, ConvertToStringWithoutUnit(testData.AirTightnessStr)));
                values.Add(new NPOIValue(sheetName, 4, 3, GetCalItemSettingTxt(testData.TestItemOfAirTightnessWithCode)));
                values.Add(new NPOIValue(sheetName, 6, 3, testData.AirTightnessStr));
                values.Add(new NPOIValue(sheetName, 8, 3, testData.AirTightnessToleranceStr));
                values.Add(new NPOIValue(sheetName, 10, 3, ConvertToStringWithoutUnit(testData.AirTightnessToleranceStr)));

                //重复性检查区域坐标
                values.Add(new NPOIValue(sheetName, 2, 5, ConvertToStringWithoutUnit(testData.MaxRepeatabilityStr)));
                values.Add(new NPOIValue(sheetName, 4, 5, GetCalItemSettingTxt(testData.TestItemOfRepeatabilityWithCode)));
                values.Add(new NPOIValue(sheetName, 6, 5, testData.MaxRepeatabilityStr));
                values.Add(new NPOIValue(sheetName, 8, 5, testData.ToleranceOfRepeatabilityStr));
                values.Add(new NPOIValue(sheetName, 10, 5, ConvertToStringWithoutUnit(testData.ToleranceOfRepeatabilityStr)));
                values.Add(new NPOIValue(sheetName, 12, 5, testData.RepeatabilityAmplitudeUnit));

                //脉率检验区域坐标
                values.Add(new NPOIValue(sheetName, 2, 7, ConvertToStringWithoutUnit(testData.MaxPulseRateErrorStr)));
                values.Add(new NPOIValue(sheetName, 4, 7, GetCalItemSettingTxt(testData.TestItemOfPulseRateErrorWithCode)));
                values.Add(new NPOIValue(sheetName, 6, 7, testData.MaxPulseRateErrorStr));
                // Row 8 of the pulse-rate block gets an empty string, where the other blocks hold
                // a tolerance string in that row.
                values.Add(new NPOIValue(sheetName, 8, 7, string.Empty));

                //不通过原因区域坐标
                values.Add(new NPOIValue(sheetName, 2, 8, testData.NoPassContent));

                //气密性压力和气密性检验
                values.Add(new NPOIValue(sheetName, 2, 12, (testData.Profile as BloodPressureSimulatorCalibrationProfile).AirTightnessSetPoint));
                // Rows 13 and 14 hold the start and end pressures of the air-tightness check, and
                // row 15 holds its result without unit. Row 12, on the line above, holds the set
                // point taken from the profile; that cast is not null-checked, so the profile must
                // be a BloodPressureSimulatorCalibrationProfile.
                values.Add(new NPOIValue(sheetName, 2, 13, testData.InitialPressureValueOfAirTighness));
                values.Add(new NPOIValue(sheetName, 2, 14, testData.EndPressureValueOfAirTighness));
                values.Add(new NPOIValue(sheetName, 2, 15, ConvertToStringWithoutUnit(testData.AirTightnessStr)));

                // The row counter only advances for non-null set points, so null entries leave no
                // blank row. For example, the list [a, null, b] writes a to row 2 and b to row 3.
                var valuesOfPulseRateErrorRow = 2;
                var setPointPulseRateErrorList = testData.PulseRateErrorSetPointData;
                if (setPointPulseRateErrorList != null && setPointPulseRateErrorList.Count > 0)
                {
                    for (int i = 0; i < setPointPulseRateErrorList.Count; i++)
                    {
                        var setPoint = setPointPulseRateErrorList[i];
                        if (setPoint == null)
                            continue;

                        // The profile's systolic, diastolic and reference pressures are the same
                        // for every set point. They are repeated in columns 19–21 of each row.
                        var profile = testData.Profile as BloodPressureSimulatorCalibrationProfile;
                        if (profile != null && profile.TestItemOfPulseRateError != null)
                        {
                            values.Add(new NPOIValue(sheetName, valuesOfPulseRateErrorRow, 19, profile.TestItemOfPulseRateError.SystolicPressure));
                            values.Add(new NPOIValue(sheetName, valuesOfPulseRateErrorRow, 20, profile.TestItemOfPulseRateError.DiastolicPressure));
                            values.Add(new NPOIValue(sheetName, valuesOfPulseRateErrorRow, 21, profile.TestItemOfPulseRateError.ReferencePressure));
                        }

                        // CalibrationPoint is dereferenced without a check, so every non-null set
                        // point must carry one.
                        values.Add(new NPOIValue(sheetName, valuesOfPulseRateErrorRow, 22, setPoint.CalibrationPoint.BindingSetPoint));
                        values.Add(new NPOIValue(sheetName, valuesOfPulseRateErrorRow, 23, setPoint.UUTPulseRateValueStr));
                        // FIRSTLINE supplies column 24 here, between columns 23 and 25, holding
                        // the pulse-rate tolerance.
                        values.Add(new NPOIValue(sheetName, valuesOfPulseRateErrorRow, FIRSTLINE, setPoint.PulseRateToleranceStr));
                        values.Add(new NPOIValue(sheetName, valuesOfPulseRateErrorRow, 25, setPoint.PulseRateErrorStr));

                        valuesOfPulseRateErrorRow++;
                    }
                }

                // Each repeatability row holds the profile's bound pressures and pulse rate in
                // columns 30–32, and the set point in 33. Ten amplitude readings fill columns
                // 34–43 and the variability goes in 44. As in the pulse table, rows advance only
                // for non-null entries.
                var valuesOfRepeatabilityRow = 2;
                var setPointRepeatabilityList = testData.RepeatabilitySetPointData;
                if (setPointRepeatabilityList != null && setPointRepeatabilityList.Count > 0)
                {
                    for (int j = 0; j < setPointRepeatabilityList.Count; j++)
                    {
                        var setPoint = setPointRepeatabilityList[j];
                        if (setPoint == null)
                            continue;
                        var profile = testData.Profile as BloodPressureSimulatorCalibrationProfile;
                        if (profile != null && profile.TestItemOfBloodRepeatability != null)
                        {
                            values.Add(new NPOIValue(sheetName, valuesOfRepeatabilityRow, 30, profile.TestItemOfBloodRepeatability.BindingSystolicPressure));
                            values.Add(new NPOIValue(sheetName, valuesOfRepeatabilityRow, 31, profile.TestItemOfBloodRepeatability.BindingDiastolicPressure));
                            values.Add(new NPOIValue(sheetName, valuesOfRepeatabilityRow, 32, profile.TestItemOfBloodRepeatability.BindingPulseRate));
                        }
                        values.Add(new NPOIValue(sheetName, valuesOfRepeatabilityRow, 33, setPoint.CalibrationPoint.BindingSetPoint));
                        values.Add(new NPOIValue(sheetName, valuesOfRepeatabilityRow, 34, setPoint.FirstAmplitudeStr));
                        // INTERVALSROWNUMBER supplies column 35 here, placing the second amplitude
                        // between the first (34) and the third (36).
                        values.Add(new NPOIValue(sheetName, valuesOfRepeatabilityRow, INTERVALSROWNUMBER, setPoint.SecondAmplitudeStr));
                        values.Add(new NPOIValue(sheetName, valuesOfRepeatabilityRow, 36, setPoint.ThirdAmplitudeStr));
                        values.Add(new NPOIValue(sheetName, valuesOfRepeatabilityRow, 37, setPoint.FourthAmplitudeStr));
                        values.Add(new NPOIValue(sheetName, valuesOfRepeatabilityRow, 38, setPoint.FifthAmplitudeStr));
                        values.Add(new NPOIValue(sheetName, valuesOfRepeatabilityRow, 39, setPoint.SixthAmplitudeStr));
                        values.Add(new NPOIValue(sheetName, valuesOfRepeatabilityRow, 40, setPoint.SeventhAmplitudeStr));
                        values.Add(new NPOIValue(sheetName, valuesOfRepeatabilityRow, 41, setPoint.EighthAmplitudeStr));
                        values.Add(new NPOIValue(sheetName, valuesOfRepeatabilityRow, 42, setPoint.NinthAmplitudeStr));
                        values.Add(new NPOIValue(sheetName, valuesOfRepeatabilityRow, 43, setPoint.TenthAmplitudeStr));
                        values.Add(new NPOIValue(sheetName, valuesOfRepeatabilityRow, 44, setPoint.VariabilityStr));
                        valuesOfRepeatabilityRow++;
                    }
                }

                // Each simulated-range row writes the point's systolic, diastolic and pulse values
                // in columns 49–51, and its pass flag in column 52.
                var valuesOfRangeRow = 2;
                var setPointRangeList = testData.RangeSetPointData;
                if (setPointRangeList != null && setPointRangeList.Count > 0)
                {
                    for (int j = 0; j < setPointRangeList.Count; j++)
                    {
                        var setPoint = setPointRangeList[j];
                        if (setPoint == null)
                            continue;

                        // If the calibration point is not a
                        // SimulateBloodPressureCalbrationPointInfo, its three pressure cells stay
                        // unwritten. The pass flag is still written and the row still advances.
                        var cal = setPoint.CalibrationPoint as SimulateBloodPressureCalbrationPointInfo;
                        if (cal != null)
                        {
                            values.Add(new NPOIValue(sheetName, valuesOfRangeRow, 49, cal.BindingSystolicPressure));
                            values.Add(new NPOIValue(sheetName, valuesOfRangeRow, 50, cal.BindingDiastolicPressure));
                            values.Add(new NPOIValue(sheetName, valuesOfRangeRow, 51, cal.BindingPulseRate));
                        }
                        values.Add(new NPOIValue(sheetName, valuesOfRangeRow, 52, setPoint.Passed));
                        valuesOfRangeRow++;
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Writes the raw pressure readings for a JJF1626_2017_TestData into cycle-separated blocks
        /// starting at row 24. It then writes one summary row per set point from row 130. Any other
        /// type yields an empty list.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var values = new List<NPOIValue>();
            var testData = testDataBase as JJF1626_2017_TestData;
            if (testData != null)
            {
                if (testData.PressureData != null && testData.PressureData.Count > 0)
                {
                    // PressureData is walked with its raw index i, so the row formula assumes one
                    // entry per cycle for each point, in consecutive order. With Cycles = 3: i = 0
                    // → row 24, i = 1 → 59, i = 2 → 94, i = 3 → 25, and i = 4 → 60. A skipped null
                    // still consumes its index, so it leaves a blank row. Profile.Cycles must be
                    // non-zero, or the integer division throws.
                    for (int i = 0; i < testData.PressureData.Count; i++)
                    {
                        var setpoint = testData.PressureData[i];
                        if (setpoint == null)
                            continue;

                        //计算出按照序号连续写入的顺序号(按照检定顺序)；
                        var rowIndex = FIRSTLINE + i / testData.Profile.Cycles + i % testData.Profile.Cycles * INTERVALSROWNUMBER; //35间隔

                        //标准值表格格式第4、 第5循环整体下移35行
                        if (setpoint?.CycleNumber > 3)
                        {
                            // Entries whose CycleNumber is above 3 move a further 35 rows down.
                            // For example, with Cycles = 5, index 3 computes 24 + 3 × 35 = 129,
                            // and a CycleNumber of 4 moves it to 164. A null CycleNumber makes the
                            // comparison false, so that entry is not shifted.
                            rowIndex += INTERVALSROWNUMBER;
                        }

                        // Columns 1–10 hold the sequence number, the set point, the ascending and
                        // descending reference values, the ascending and descending UUT values,
                        // the tolerance, the ascending and descending errors, and the overall
                        // reading error.
                        values.Add(new NPOIValue(sheetName, rowIndex, 1, setpoint.CalibrationPoint.SequenceNumber));
                        values.Add(new NPOIValue(sheetName, rowIndex, 2, setpoint.CalibrationPoint.BindingSetPoint));
                        values.Add(new NPOIValue(sheetName, rowIndex, 3, setpoint.AscRefValueString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 4, setpoint.DescRefValueString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 5, setpoint.AscUUTValueString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 6, setpoint.DescUUTValueString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 7, setpoint.ToleranceOfReadingString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 8, setpoint.AscReadingErrorString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 9, setpoint.DescReadingErrorString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 10, setpoint.ReadingErrorString));
                    }
                }

                // Summary rows start at FINALRESULTROWNUMBER and advance only for non-null
                // entries. Nulls are skipped before the increment, so they leave no blank row.
                if (testData.SetPointResult != null && testData.SetPointResult.Count > 0)
                {
                    int rowIndex = FINALRESULTROWNUMBER; //130
                    foreach (var setpoint in testData.SetPointResult)
                    {
                        if (setpoint == null)
                            continue;

                        values.Add(new NPOIValue(sheetName, rowIndex, 1, setpoint.CalibrationPoint.SequenceNumber));
                        values.Add(new NPOIValue(sheetName, rowIndex, 2, setpoint.CalibrationPoint.BindingSetPoint));
                        values.Add(new NPOIValue(sheetName, rowIndex, 3, setpoint.AscAverageValueString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 4, setpoint.DescAverageValueString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 5, setpoint.MaxReadingErrorString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 6, setpoint.IsReadingErrorPass));
                        values.Add(new NPOIValue(sheetName, rowIndex, 7, setpoint.AverageValueOfAscDescAverageString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 8, setpoint.AscUUTValueAtMaxErrorString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 9, setpoint.DescUUTValueAtMaxErrorString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 10, setpoint.UUTValueAtMaxErrorString));
                        // The uncertainty columns 24–28 are written only when an uncertainty value
                        // exists. Column 24 gets the expanded value divided by K, so 0.2 with K =
                        // 2 writes 0.1. The later columns hold K, the expanded value, its string
                        // form and UncertaintyValue.
                        if (setpoint.Uncertainty?.Uncertainty != null)
                        {
                            values.Add(new NPOIValue(sheetName, rowIndex, FIRSTLINE, setpoint.Uncertainty.Uncertainty.Value / setpoint.Uncertainty.K));
                            values.Add(new NPOIValue(sheetName, rowIndex, 25, setpoint.Uncertainty.K));
                            values.Add(new NPOIValue(sheetName, rowIndex, 26, setpoint.Uncertainty.Uncertainty.Value));
                            values.Add(new NPOIValue(sheetName, rowIndex, 27, setpoint.Uncertainty.EUncertaintyString));
                            values.Add(new NPOIValue(sheetName, rowIndex, 28, setpoint.Uncertainty.UncertaintyValue));
                        }

                        rowIndex++;
                    }
                }
            }

            return values;
        }
    }
}
