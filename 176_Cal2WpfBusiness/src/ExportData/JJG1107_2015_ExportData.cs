/*
 * Builds the spreadsheet cell values for exporting JJG1107_2015 pressure controller calibration
 * results, each as an NPOIValue holding a sheet name, row, column and value. The info-sheet
 * overrides call the base method first and then append entries or replace some of them. The
 * data-sheet overrides start from an empty list and fill it only when the test data is a
 * JJG1107_2015_TestData. GetInfo_CalibrationResultInfo writes fallback text into empty summary
 * strings on the shared TestData object, so any method that reads those strings afterwards sees
 * the fallback values. Cell coordinates are fixed numbers that must match the certificate
 * template's layout.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.Domain;
using Cal2.Wpf.Helpers;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Extends the pressure export base with the layout for this controller test data: setting
    /// counts, gauge range, result summaries, per-item results and per-set-point data tables.
    /// </summary>
    public class JJG1107_2015_ExportData : PressureExportDataBase
    {
        /// <summary>
        /// Adds the set-point counts of three profile test items to column 8, rows 85 to 88, after
        /// the entries built by the base class.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
       
            // The base list is kept and appended to, so every cell the base class fills is still
            // exported.
            List<NPOIValue> infolst = base.GetInfo_CalibrationInfo_ConfigInfo();
            //基本信息-检定信息配置信息--检定方法配置信息。 break down by test items.
            if (TestData != null)
            {
                // The `as` cast returns null for any other profile type. In that case none of rows
                // 85 to 88 is added, not even the zero placeholders.
                var profile = TestData.Profile as PressureControllerCalibrationProfile;
                if (profile != null)
                {
                    if (profile.TestItemOfControlStability != null)
                    {
                        // The control stability set-point count goes to both row 85 and row 86, so
                        // the two cells always hold the same number.
                        infolst.Add(new NPOIValue(InfoSheetName, 85, 8, profile.TestItemOfControlStability.SetPointNumber));
                        infolst.Add(new NPOIValue(InfoSheetName, 86, 8, profile.TestItemOfControlStability.SetPointNumber));
                    }
                    else
                    {
                        // A missing test item writes 0 rather than leaving the cell unset. A
                        // template that reads these cells then sees zero points.
                        infolst.Add(new NPOIValue(InfoSheetName, 85, 8, 0));
                        infolst.Add(new NPOIValue(InfoSheetName, 86, 8, 0));
                    }
                    // Follows the same pattern for stable duration time in row 87: the count if
                    // the item exists, otherwise 0.
                    if (profile.TestItemOfStableDurationTime != null)
                        infolst.Add(new NPOIValue(InfoSheetName, 87, 8, profile.TestItemOfStableDurationTime.SetPointNumber));
                    else
                        infolst.Add(new NPOIValue(InfoSheetName, 87, 8, 0));
                    // Control response time follows the same pattern in row 88.
                    if (profile.TestItemOfControlResponseTime != null)
                        infolst.Add(new NPOIValue(InfoSheetName, 88, 8, profile.TestItemOfControlResponseTime.SetPointNumber));
                    else
                        infolst.Add(new NPOIValue(InfoSheetName, 88, 8, 0));
                }
            }
            return infolst;
        }

        /// <summary>
        /// Replaces two gauge cells from the base list, the range in row 7 and its unit in row 13
        /// of column 3, when the device under test is a pressure gauge.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> infolst = base.GetInfo_UUTInfo_UUTIndexInfo();
            // For any other UUTInfo type the cast gives null and the base list is returned
            // unchanged.
            var guage = CalRecord.UUTInfo as PressureGaugeInfo;
            if (guage != null)
            {
                // The existing entry for the cell is removed before the new one is added, so the
                // list holds a single value for that address and not two.
                infolst.RemoveAll(v => v.SheetName == InfoSheetName && v.Row == 7 && v.Column == 3);
                infolst.Add(new NPOIValue(InfoSheetName, 7, 3, guage.Range));

                infolst.RemoveAll(v => v.SheetName == InfoSheetName && v.Row == 13 && v.Column == 3);
                // The unit is read from the same Range object written just above. Range must
                // therefore be non-null here.
                infolst.Add(new NPOIValue(InfoSheetName, 13, 3, guage.Range.Unit));
            }
            return infolst;
        }

        /// <summary>
        /// Appends the result summary to the info sheet. Column 20 holds each item's result text
        /// and column 21 the notes. A compact table of set points and averages goes in columns 23
        /// and 24, starting at row 2.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> infolst = base.GetInfo_CalibrationResultInfo();
            //基本信息-校准结果信息
            var controllerTestData = TestData as JJG1107_2015_TestData;
            if (controllerTestData != null)
            {
                // An empty summary string is filled with the test item's ToString() and stored
                // back on the test data. Later reads, including GetData_TestItemInfo, then see
                // this text. The test item is dereferenced, so it has to exist whenever its string
                // is empty.
                if (string.IsNullOrEmpty(controllerTestData.MaxZeroShiftValueErrorStr))
                    controllerTestData.MaxZeroShiftValueErrorStr = controllerTestData.TestItemOfZeroShift.ToString();
                // The same fallback is applied in turn to hysteresis, overshoot/undershoot,
                // control stability, stable duration and response time, each from its own test
                // item.
                if (string.IsNullOrEmpty(controllerTestData.MaxHysteresisErrorStr))
                    controllerTestData.MaxHysteresisErrorStr = controllerTestData.TestItemOfHysteresisError.ToString();
                if (string.IsNullOrEmpty(controllerTestData.MaxOverUnderShootPercentString))
                    controllerTestData.MaxOverUnderShootPercentString = controllerTestData.TestItemOfOverUnderShoot.ToString();
                if (string.IsNullOrEmpty(controllerTestData.MaxControlStabilityString))
                    controllerTestData.MaxControlStabilityString = controllerTestData.TestItemOfControlStability.ToString();
                if (string.IsNullOrEmpty(controllerTestData.StableDurationTimeResultString))
                    controllerTestData.StableDurationTimeResultString = controllerTestData.TestItemOfStableDurationTime.ToString();
                if (string.IsNullOrEmpty(controllerTestData.MaxControlResponseTimeString))
                    controllerTestData.MaxControlResponseTimeString = controllerTestData.TestItemOfControlResponseTime.ToString();
            
            
                // Coded test items are turned into display text by GetCalItemSettingTxt. Plain
                // result strings are written as they are.
                infolst.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(controllerTestData.TestItemOfAppearanceCheckWithCode)));
                // The zero-shift summary used here may be the fallback text assigned above.
                infolst.Add(new NPOIValue(InfoSheetName, 9, 20, controllerTestData.MaxZeroShiftValueErrorStr));
                //最大示值误差单一值
                infolst.Add(new NPOIValue(InfoSheetName, 11, 20, controllerTestData.MaxReadingErrorStr));
                // Rows 7 to 29 of column 20 follow the certificate order of result items. Some
                // steps are one row and others two, so each row number must match the template
                // row.
                infolst.Add(new NPOIValue(InfoSheetName, 13, 20, controllerTestData.MaxHysteresisErrorStr));
                // The stability result comes straight from StabilityFinalValueErrorStr, with no
                // fallback applied.
                infolst.Add(new NPOIValue(InfoSheetName, 15, 20, controllerTestData.StabilityFinalValueErrorStr));
                infolst.Add(new NPOIValue(InfoSheetName, 17, 20, controllerTestData.MaxControlStabilityString));
                infolst.Add(new NPOIValue(InfoSheetName, 19, 20, controllerTestData.MaxOverUnderShootPercentString));
                infolst.Add(new NPOIValue(InfoSheetName, 21, 20, controllerTestData.StableDurationTimeResultString));
                // Insulation strength sits at row 22, between stable duration (21) and response
                // time (23).
                infolst.Add(new NPOIValue(InfoSheetName, 22, 20, GetCalItemSettingTxt(controllerTestData.TestItemOfInsulationStrengthWithCode)));
                infolst.Add(new NPOIValue(InfoSheetName, 23, 20, controllerTestData.MaxControlResponseTimeString));
                //绝缘电阻
                infolst.Add(new NPOIValue(InfoSheetName, 24, 20, controllerTestData.InsulationResistanceValueFinalString));//绝缘电阻 具体值
                // Rows 24 and 25 hold two views of insulation resistance: the measured value
                // string and the coded result text.
                infolst.Add(new NPOIValue(InfoSheetName, 25, 20, GetCalItemSettingTxt(controllerTestData.TestItemOfInsulationResistanceWithCode))); //绝缘电阻 是否检定
                infolst.Add(new NPOIValue(InfoSheetName, 26, 20, GetCalItemSettingTxt(controllerTestData.TestItemOfTightnessWithCode))); //密封性试验
                
                infolst.Add(new NPOIValue(InfoSheetName, 27, 20, GetCalItemSettingTxt(controllerTestData.TestFuncTestResultWithCode)));//测量功能试验
                infolst.Add(new NPOIValue(InfoSheetName, 28, 20, GetCalItemSettingTxt(controllerTestData.ControlFuncTestResultWithCode))); //控制功能试验
                // Row 29 holds the overall test verdict text.
                infolst.Add(new NPOIValue(InfoSheetName, 29, 20, GetCalItemSettingTxt(controllerTestData.TestResultWithCode)));


                // Each note is placed in column 21 on the same row as its item's result in column
                // 20: appearance 7, tightness 26, insulation resistance 25, insulation strength
                // 22.
                infolst.Add(new NPOIValue(InfoSheetName, 7, 21, controllerTestData.TestItemOfAppearanceCheckWithCode.Note));
                infolst.Add(new NPOIValue(InfoSheetName, 26, 21, controllerTestData.TestItemOfTightnessWithCode.Note));
                infolst.Add(new NPOIValue(InfoSheetName, 25, 21, controllerTestData.TestItemOfInsulationResistanceWithCode.Note));
                infolst.Add(new NPOIValue(InfoSheetName, 22, 21, controllerTestData.TestItemOfInsulationStrengthWithCode.Note));

                // rowNum advances only for non-null set points, so the rows are packed with no
                // gaps. For example, the list [A, null, B] puts A on row 2 and B on row 3.
                var rowNum = 0;
                if (controllerTestData.SetPointResult != null && controllerTestData.SetPointResult.Count > 0)
                {
                    foreach (var setPoint in controllerTestData.SetPointResult)
                    {
                        if (setPoint == null)
                            continue;
                        // CalibrationPoint is dereferenced without a check, so every non-null set
                        // point needs one.
                        infolst.Add(new NPOIValue(InfoSheetName, 2 + rowNum, 23, setPoint.CalibrationPoint.BindingSetPoint));
                        // Column 24 holds the mean of the ascending and descending averages for
                        // the set point written in column 23.
                        infolst.Add(new NPOIValue(InfoSheetName, 2 + rowNum, 24, setPoint.AverageValueOfAscDescAverageString));
                        rowNum++;
                    }
                }
            }
            // An empty or null SetPointResult leaves columns 23 and 24 untouched.
            return infolst;
        }

        /// <summary>
        /// Fills the per-test-item sheet given by sheetName. Columns 1, 3 and 5 hold measured-value
        /// and tolerance pairs. Column 7 holds the pass/fail texts of every item, column 8 the
        /// failure content, and columns 16 to 20 the five zero-shift readings.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // The list starts empty, unlike the info methods. A different test data type therefore
            // produces no cells on this sheet.
            List<NPOIValue> infolst = new List<NPOIValue>();
            var controllerTestData = testDataBase as JJG1107_2015_TestData;
            if (controllerTestData != null)
            {
                // Each result is written with its tolerance directly below it: reading error in
                // rows 2 and 3, hysteresis in rows 7 and 8.
                infolst.Add(new NPOIValue(sheetName, 2, 1, controllerTestData.MaxReadingErrorStr));
                infolst.Add(new NPOIValue(sheetName, 3, 1, controllerTestData.ToleranceOfReadingStr));

                infolst.Add(new NPOIValue(sheetName, 7, 1, controllerTestData.MaxHysteresisErrorStr));
                infolst.Add(new NPOIValue(sheetName, 8, 1, controllerTestData.ToleranceOfHysteresisErrorStr));


                // The insulation and tightness items take rows 11 to 16 of column 1, in the space
                // under the hysteresis pair.
                infolst.Add(new NPOIValue(sheetName, 11, 1, GetCalItemSettingTxt(controllerTestData.TestItemOfInsulationResistanceWithCode)));
                infolst.Add(new NPOIValue(sheetName, 12, 1, controllerTestData.InsulationResistanceValueString));
                infolst.Add(new NPOIValue(sheetName, 14, 1, GetCalItemSettingTxt(controllerTestData.TestItemOfInsulationStrengthWithCode)));
                infolst.Add(new NPOIValue(sheetName, 16, 1, GetCalItemSettingTxt(controllerTestData.TestItemOfTightnessWithCode)));
                // Column 3 starts with the zero-shift result and tolerance, which may hold the
                // fallback text from GetInfo_CalibrationResultInfo if that ran first.
                infolst.Add(new NPOIValue(sheetName, 2, 3, controllerTestData.MaxZeroShiftValueErrorStr));
                //压力控制器 真空气压
                infolst.Add(new NPOIValue(sheetName, 3, 3, controllerTestData.ToleranceOfZeroShiftValueStr));


                infolst.Add(new NPOIValue(sheetName, 7, 3, controllerTestData.StabilityFinalValueErrorStr));
                infolst.Add(new NPOIValue(sheetName, 8, 3, controllerTestData.ToleranceOfStabilityStr));


                // Overshoot/undershoot uses three rows: the absolute value, the percentage, then
                // the tolerance.
                infolst.Add(new NPOIValue(sheetName, 11, 3, controllerTestData.MaxOverUnderShootString));
                infolst.Add(new NPOIValue(sheetName, 12, 3, controllerTestData.MaxOverUnderShootPercentString));
                infolst.Add(new NPOIValue(sheetName, 13, 3, controllerTestData.ToleranceOfOverUnderShootStr));

                // Column 5 holds control stability, response time and stable duration, each as a
                // result/limit pair.
                infolst.Add(new NPOIValue(sheetName, 2, 5, controllerTestData.MaxControlStabilityString));
                infolst.Add(new NPOIValue(sheetName, 3, 5, controllerTestData.ToleranceOfControlStabilityStr));

                infolst.Add(new NPOIValue(sheetName, 7, 5, controllerTestData.MaxControlResponseTimeString));
                infolst.Add(new NPOIValue(sheetName, 8, 5, controllerTestData.ToleranceOfControlResponseTimeShowStr));

                infolst.Add(new NPOIValue(sheetName, 11, 5, controllerTestData.MinStableDurationTimeString));
                //结果
                infolst.Add(new NPOIValue(sheetName, 12, 5, controllerTestData.StableDurationTimeResultString));

                // The coded results go in column 7, mostly on every second row from 2 to 18, then
                // on consecutive rows 19 to 21 for the two function tests and the overall result.
                infolst.Add(new NPOIValue(sheetName, 2, 7, GetCalItemSettingTxt(controllerTestData.TestItemOfAppearanceCheckWithCode)));
                infolst.Add(new NPOIValue(sheetName, 4, 7, GetCalItemSettingTxt(controllerTestData.TestItemOfZeroShiftWithCode)));
                infolst.Add(new NPOIValue(sheetName, 6, 7, GetCalItemSettingTxt(controllerTestData.TestItemOfReadingErrorWithCode)));
                infolst.Add(new NPOIValue(sheetName, 8, 7, GetCalItemSettingTxt(controllerTestData.TestItemOfHysteresisErrorWithCode)));
                infolst.Add(new NPOIValue(sheetName, 10, 7, GetCalItemSettingTxt(controllerTestData.TestItemOfStabilityWithCode)));
                infolst.Add(new NPOIValue(sheetName, 12, 7, GetCalItemSettingTxt(controllerTestData.TestItemOfControlStabilityWithCode)));
                infolst.Add(new NPOIValue(sheetName, 14, 7, GetCalItemSettingTxt(controllerTestData.TestItemOfOverUnderShootWithCode)));
                infolst.Add(new NPOIValue(sheetName, 16, 7, GetCalItemSettingTxt(controllerTestData.TestItemOfStableDurationTimeWithCode)));
                infolst.Add(new NPOIValue(sheetName, 18, 7, GetCalItemSettingTxt(controllerTestData.TestItemOfControlResponseTimeWithCode)));
                infolst.Add(new NPOIValue(sheetName, 19, 7, GetCalItemSettingTxt(controllerTestData.TestFuncTestResultWithCode)));
                //控制功能试验
                infolst.Add(new NPOIValue(sheetName, 20, 7, GetCalItemSettingTxt(controllerTestData.ControlFuncTestResultWithCode)));
                infolst.Add(new NPOIValue(sheetName, 21, 7, GetCalItemSettingTxt(controllerTestData.TestResultWithCode)));

                // Only the single cell at row 2, column 8 receives the failure description.
                infolst.Add(new NPOIValue(sheetName, 2, 8, controllerTestData.NoPassContent));

                // The five zero-shift readings go across row 2, one per column from 16 to 20, in
                // reading order.
                infolst.Add(new NPOIValue(sheetName, 2, 16, controllerTestData.FirstZeroShiftValueString));
                infolst.Add(new NPOIValue(sheetName, 2, 17, controllerTestData.SecondZeroShiftValueString));
                infolst.Add(new NPOIValue(sheetName, 2, 18, controllerTestData.ThirdZeroShiftValueString));
                infolst.Add(new NPOIValue(sheetName, 2, 19, controllerTestData.FourthZeroShiftValueString));
                infolst.Add(new NPOIValue(sheetName, 2, 20, controllerTestData.FifthZeroShiftValueString));
            }
            return infolst;
        }

        /// <summary>
        /// Writes the raw measurement tables to sheetName. There are six sections at fixed start
        /// rows: readings from 31, stability from 62, control stability from 93,
        /// overshoot/undershoot from 115, stable duration from 133 and response time from 146. Each
        /// non-null set point in a section gets one row.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> infolst = new List<NPOIValue>();
            var controllerTestData = testDataBase as JJG1107_2015_TestData;
            // startRow is reset at the head of each section, so a section's rows do not depend on
            // how many rows an earlier section used.
            int startRow = 0;
            if (controllerTestData != null)
            {
                //示值误差
                if (controllerTestData.SetPointResult != null && controllerTestData.SetPointResult.Count > 0)
                {
                    // The reading-error table has rows 31 to 61 before the stability section
                    // begins at row 62.
                    startRow = 31;
                    foreach (var setPoint in controllerTestData.SetPointResult)
                    {
                        if (setPoint == null)
                            continue;
                        // The sequence number and set point come from CalibrationPoint, which must
                        // be present for every non-null entry.
                        infolst.Add(new NPOIValue(sheetName, startRow, 0, setPoint.CalibrationPoint.SequenceNumber));
                        infolst.Add(new NPOIValue(sheetName, startRow, 1, setPoint.CalibrationPoint.BindingSetPoint));
                        // A missing cycle leaves its columns empty but still writes the rest of
                        // the row. Cycle 1 uses columns 2–5, 20, 21 and 24, and cycle 2 uses
                        // columns 6–9, 22 and 23.
                        if (setPoint.CycleData1 != null)
                        {
                            infolst.Add(new NPOIValue(sheetName, startRow, 2, setPoint.CycleData1.AscRefValueString));
                            infolst.Add(new NPOIValue(sheetName, startRow, 3, setPoint.CycleData1.DescRefValueString));
                            infolst.Add(new NPOIValue(sheetName, startRow, 4, setPoint.CycleData1.AscUUTValueString));
                            infolst.Add(new NPOIValue(sheetName, startRow, 5, setPoint.CycleData1.DescUUTValueString));
                            infolst.Add(new NPOIValue(sheetName, startRow, 20, setPoint.CycleData1.AscUUTCorrectionValueString));
                            infolst.Add(new NPOIValue(sheetName, startRow, 21, setPoint.CycleData1.DescUUTCorrectionValueString));
                            infolst.Add(new NPOIValue(sheetName, startRow, 24, setPoint.CycleData1.AltitudeCorrectionString));
                        }
                        if (setPoint.CycleData2 != null)
                        {
                            infolst.Add(new NPOIValue(sheetName, startRow, 6, setPoint.CycleData2.AscRefValueString));
                            infolst.Add(new NPOIValue(sheetName, startRow, 7, setPoint.CycleData2.DescRefValueString));
                            infolst.Add(new NPOIValue(sheetName, startRow, 8, setPoint.CycleData2.AscUUTValueString));
                            infolst.Add(new NPOIValue(sheetName, startRow, 9, setPoint.CycleData2.DescUUTValueString));
                            infolst.Add(new NPOIValue(sheetName, startRow, 22, setPoint.CycleData2.AscUUTCorrectionValueString));
                            infolst.Add(new NPOIValue(sheetName, startRow, 23, setPoint.CycleData2.DescUUTCorrectionValueString));
                        }
                        // The derived results in columns 10 to 19 are read from the set point
                        // itself and do not depend on the cycle data.
                        infolst.Add(new NPOIValue(sheetName, startRow, 10, setPoint.ReadingErrorString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 11, setPoint.HysteresisErrorString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 12, setPoint.AscAverageValueString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 13, setPoint.DescAverageValueString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 14, setPoint.AverageValueOfAscDescAverageString));
                        
                        //上升下降平均值之差 
                        infolst.Add(new NPOIValue(sheetName, startRow, 15, setPoint.AscDescAverageDiffValueString));
                        // Passed is written as the object's own value, with no conversion to text.
                        infolst.Add(new NPOIValue(sheetName, startRow, 16, setPoint.Passed));

                        infolst.Add(new NPOIValue(sheetName, startRow, 17, setPoint.AscUUTValueAtMaxErrorString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 18, setPoint.DescUUTValueAtMaxErrorString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 19, setPoint.UUTValueAtMaxErrorString));


                        var modifiedSetPoint = setPoint;
                        if (modifiedSetPoint != null)
                        {
                            // The null-conditional check skips all four uncertainty cells when
                            // either the uncertainty object or its value is missing.
                            if (modifiedSetPoint.Uncertainty?.Uncertainty != null) //测量不确定度
                            {
                                // The standard uncertainty is the stored value divided by the
                                // coverage factor. For example, a value of 0.02 with K = 2 gives
                                // 0.01.
                                infolst.Add(new NPOIValue(sheetName, startRow, 24, modifiedSetPoint.Uncertainty.Uncertainty.Value / modifiedSetPoint.Uncertainty.K)); //StandarduUncrtainy
                                infolst.Add(new NPOIValue(sheetName, startRow, 25, modifiedSetPoint.Uncertainty.K)); //覆盖因子 
                                infolst.Add(new NPOIValue(sheetName, startRow, 26, modifiedSetPoint.Uncertainty.Uncertainty.Value));  //合成标准不确定度
                                infolst.Add(new NPOIValue(sheetName, startRow, 27, modifiedSetPoint.Uncertainty.EUncertaintyString)); //扩展不确定度
                            }
                        }

                        // startRow advances only after a non-null entry, because null entries hit
                        // the continue above it.
                        startRow++;
                    }
                }
                //稳定性试验
                if (controllerTestData.StabilitySetPointDataList != null && controllerTestData.StabilitySetPointDataList.Count > 0)
                {
                    // The stability rows take their sequence number from the set point itself, not
                    // from its CalibrationPoint.
                    startRow = 62;
                    foreach (var setPoint in controllerTestData.StabilitySetPointDataList)
                    {
                        if (setPoint == null)
                            continue;
                        // Column 6 and 7 hold the latest-cycle UUT readings, and column 8 the
                        // change written as DeltaWString.
                        infolst.Add(new NPOIValue(sheetName, startRow, 0, setPoint.SequenceNumber));
                        infolst.Add(new NPOIValue(sheetName, startRow, 1, setPoint.CalibrationPoint.BindingSetPoint));
                        infolst.Add(new NPOIValue(sheetName, startRow, 2, setPoint.AscRefValueString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 3, setPoint.DescRefValueString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 4, setPoint.AscUUTValueString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 5, setPoint.DescUUTValueString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 6, setPoint.LatestCycleAscUUTValueString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 7, setPoint.LatestCycleDescUUTValueString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 8, setPoint.DeltaWString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 9, setPoint.Passed));
                        startRow++;
                    }
                }
                //控制稳定度
                if (controllerTestData.ControlStabilitySetPointResult != null && controllerTestData.ControlStabilitySetPointResult.Count > 0)
                {
                    // For control stability, each cycle writes the maximum and minimum UUT values
                    // for the ascending and then the descending direction.
                    startRow = 93;
                    foreach (var setPoint in controllerTestData.ControlStabilitySetPointResult)
                    {
                        if (setPoint == null)
                            continue;
                        infolst.Add(new NPOIValue(sheetName, startRow, 0, setPoint.SequenceNumber));
                        infolst.Add(new NPOIValue(sheetName, startRow, 1, setPoint.CalibrationPoint.BindingSetPoint));
                        if (setPoint.CycleData1 != null)
                        {
                            infolst.Add(new NPOIValue(sheetName, startRow, 2, setPoint.CycleData1.AscMaxUUTValueString));
                            infolst.Add(new NPOIValue(sheetName, startRow, 3, setPoint.CycleData1.AscMinUUTValueString));
                            infolst.Add(new NPOIValue(sheetName, startRow, 4, setPoint.CycleData1.DescMaxUUTValueString));
                            infolst.Add(new NPOIValue(sheetName, startRow, 5, setPoint.CycleData1.DescMinUUTValueString));
                        }
                        if (setPoint.CycleData2 != null)
                        {
                            infolst.Add(new NPOIValue(sheetName, startRow, 6, setPoint.CycleData2.AscMaxUUTValueString));
                            infolst.Add(new NPOIValue(sheetName, startRow, 7, setPoint.CycleData2.AscMinUUTValueString));
                            infolst.Add(new NPOIValue(sheetName, startRow, 8, setPoint.CycleData2.DescMaxUUTValueString));
                            infolst.Add(new NPOIValue(sheetName, startRow, 9, setPoint.CycleData2.DescMinUUTValueString));
                        }
                        // Column 10 holds the computed control stability and column 11 the pass
                        // flag, after the eight cycle columns.
                        infolst.Add(new NPOIValue(sheetName, startRow, 10, setPoint.ControlStabilityString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 11, setPoint.Passed));
                        startRow++;
                    }
                }
                //最大超调量与欠调量
                if (controllerTestData.OverUnderShootSetPointDataList != null && controllerTestData.OverUnderShootSetPointDataList.Count > 0)
                {
                    // The overshoot rows pair the ascending maximum output with its average and
                    // the descending minimum with its average, followed by the largest error and
                    // its percentage.
                    startRow = 115;
                    foreach (var setPoint in controllerTestData.OverUnderShootSetPointDataList)
                    {
                        if (setPoint == null)
                            continue;
                        infolst.Add(new NPOIValue(sheetName, startRow, 0, setPoint.SequenceNumber));
                        infolst.Add(new NPOIValue(sheetName, startRow, 1, setPoint.CalibrationPoint.BindingSetPoint));
                        infolst.Add(new NPOIValue(sheetName, startRow, 2, setPoint.AscOutputMaxValueString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 3, setPoint.AscAverageUUTValueString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 4, setPoint.DescOutputMinValueString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 5, setPoint.DescAverageUUTValueString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 6, setPoint.MaxErrorValueString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 7, setPoint.MaxPercentString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 8, setPoint.Passed));
                        startRow++;
                    }
                }
                //稳定时间
                if (controllerTestData.StableDurationTimeSetPointDataList != null && controllerTestData.StableDurationTimeSetPointDataList.Count > 0)
                {
                    // Stable duration rows record one time per direction, ascending in column 2
                    // and descending in column 3.
                    startRow = 133;
                    foreach (var setPoint in controllerTestData.StableDurationTimeSetPointDataList)
                    {
                        if (setPoint == null)
                            continue;
                        infolst.Add(new NPOIValue(sheetName, startRow, 0, setPoint.SequenceNumber));
                        infolst.Add(new NPOIValue(sheetName, startRow, 1, setPoint.CalibrationPoint.BindingSetPoint));
                        infolst.Add(new NPOIValue(sheetName, startRow, 2, setPoint.AscStableDurationTimeString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 3, setPoint.DescStableDurationTimeString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 4, setPoint.Passed));
                        startRow++;
                    }
                }
                //控制响应时间
                if (controllerTestData.ControlResponseTimeSetPointDataList != null && controllerTestData.ControlResponseTimeSetPointDataList.Count > 0)
                {
                    // Response time points describe a step between two pressures, so columns 1 and
                    // 2 hold the lower and upper step bounds rather than a single set point.
                    startRow = 146;
                    foreach (var setPoint in controllerTestData.ControlResponseTimeSetPointDataList)
                    {
                        if (setPoint == null)
                            continue;
                        infolst.Add(new NPOIValue(sheetName, startRow, 0, setPoint.SequenceNumber));
                        // A null CalibrationPoint leaves columns 1 and 2 empty. A non-null point
                        // must be a StepRangeCalbrationPointInfo, because the `as` result is
                        // dereferenced directly.
                        if (setPoint.CalibrationPoint != null)
                        {
                            infolst.Add(new NPOIValue(sheetName, startRow, 1, (setPoint.CalibrationPoint as StepRangeCalbrationPointInfo).BindingStepRangeDown));
                            infolst.Add(new NPOIValue(sheetName, startRow, 2, (setPoint.CalibrationPoint as StepRangeCalbrationPointInfo).BindingStepRangeUp));
                        }
                        // The ascending and descending response times follow in columns 3 and 4,
                        // with the pass flag in column 5.
                        infolst.Add(new NPOIValue(sheetName, startRow, 3, setPoint.AscControlResponseTimeString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 4, setPoint.DescControlResponseTimeString));
                        infolst.Add(new NPOIValue(sheetName, startRow, 5, setPoint.Passed));
                        startRow++;
                    }
                }
            }
            // Sections whose lists are null or empty contribute nothing, so the result may hold
            // cells for only some of the six tables.
            return infolst;
        }


    }
}
