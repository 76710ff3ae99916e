/*
 * Builds the cell values for a pressure-switch calibration export, one list of NPOIValue entries
 * per section, each entry naming a sheet, a row, a column and the value to place there. The two
 * info overrides start from the base class's list and append switch-specific cells to the info
 * sheet. The two data overrides build fresh lists for a caller-supplied sheet. When the record's
 * UUT info or test data is not the expected switch type, each override adds nothing beyond what
 * the base gives. The calibration-result override also fills empty result messages on the test
 * data object itself, so that change persists after export.
 */
namespace Cal2.Wpf.Business.ExportData
{
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.SpreadSheet.CertificateTemplate;
    using Cal2.Wpf.ModuleBase.Localization;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Export layout for records whose test data is JJG544_2011_TestData; every row and column
    /// index below is a fixed position in the certificate template.
    /// </summary>
    public class JJG544_2011_ExportData : PressureExportDataBase
    {
        /// <summary>
        /// Row of the first per-cycle test-data block; it matches the literal 24 used in
        /// GetData_TestDataInfo.
        /// </summary>
        private const int FIRSTLINE = 0x18;
        /// <summary>
        /// Height of one cycle block in rows; it matches the literal 35 that GetData_TestDataInfo
        /// uses to step between blocks.
        /// </summary>
        private const int INTERVALSROWNUMBER = 0x23;
        /// <summary>
        /// First row of the final-result table; it matches the literal start row used in
        /// GetData_TestDataInfo.
        /// </summary>
        private const int FINALRESULTROWNUMBER = 130;

        #region override

        /// <summary>
        /// Extends the base UUT index cells with pressure-switch fields; for any other UUT info
        /// type the base list comes back unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> setValues = base.GetInfo_UUTInfo_UUTIndexInfo();
            PressureSwitchInfo info = this.CalRecord.UUTInfo as PressureSwitchInfo;
            if (!(info is null))
            {
                // All five switch fields go in column 3, on the odd rows 21, 23, 25, 27 and then
                // 31.
                setValues.Add(new NPOIValue(base.InfoSheetName, 0x15, 3, info.TripType));
                setValues.Add(new NPOIValue(base.InfoSheetName, 0x17, 3, info.RegulateSetPoint));
                setValues.Add(new NPOIValue(base.InfoSheetName, 0x19, 3, info.RegulateDifferentGap));
                setValues.Add(new NPOIValue(base.InfoSheetName, 0x1b, 3, info.SwitchType));
                setValues.Add(new NPOIValue(base.InfoSheetName, 0x1f, 3, info.SetPointRange));
            }
            return setValues;
        }

        /// <summary>
        /// Adds the verdict and limit cells for each test item to the info sheet, after the base
        /// class's result cells.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> setValues = base.GetInfo_CalibrationResultInfo();
            // If TestData is not JJG544_2011_TestData, the cast yields null and only the base
            // values are returned.
            JJG544_2011_TestData data = base.TestData as JJG544_2011_TestData;
            if (data != null)
            {
                // An empty or null message is replaced with the test item's own text and written
                // back onto the test data, so later reads of these properties see the filled value
                // too.
                if (string.IsNullOrEmpty(data.SetPointErrorResultMessage))
                {
                    data.SetPointErrorResultMessage = data.TestItemOfSetPointDeviation.ToString();
                }
                if (string.IsNullOrEmpty(data.RepeatabilityErrorResultMessage))
                {
                    data.RepeatabilityErrorResultMessage = data.TestItemOfRepeatabilityError.ToString();
                }
                if (string.IsNullOrEmpty(data.DifferentialGapResultMessage))
                {
                    data.DifferentialGapResultMessage = data.TestItemOfDifferentialGap.ToString();
                }
                // Column 20 holds the verdict text, on rows 7 to 19 in steps of two, with the
                // overall result on row 28.
                setValues.Add(new NPOIValue(base.InfoSheetName, 7, 20, this.GetCalItemSettingTxt(data.TestItemOfAppearanceCheckWithCode)));
                setValues.Add(new NPOIValue(base.InfoSheetName, 9, 20, this.GetCalItemSettingTxt(data.TestItemOfPressureControlRangeWithCode)));
                setValues.Add(new NPOIValue(base.InfoSheetName, 11, 20, data.SetPointErrorResultMessage));
                setValues.Add(new NPOIValue(base.InfoSheetName, 13, 20, data.RepeatabilityErrorResultMessage));
                setValues.Add(new NPOIValue(base.InfoSheetName, 15, 20, data.DifferentialGapResultMessage));
                setValues.Add(new NPOIValue(base.InfoSheetName, 0x11, 20, this.GetCalItemSettingTxt(data.TestItemOfInsulationResistanceWithCode)));
                setValues.Add(new NPOIValue(base.InfoSheetName, 0x13, 20, this.GetCalItemSettingTxt(data.TestItemOfInsulationStrengthWithCode)));
                setValues.Add(new NPOIValue(base.InfoSheetName, 28, 20, this.GetCalItemSettingTxt(data.TestResultWithCode)));
                // Column 27 holds the control-range and set-point limits, and column 29 holds the
                // repeatability, differential-gap and insulation-resistance figures.
                setValues.Add(new NPOIValue(base.InfoSheetName, 1, 0x1b, data.PressureControlRangeLowerStr));
                setValues.Add(new NPOIValue(base.InfoSheetName, 2, 0x1b, data.PressureControlRangeUpperStr));
                setValues.Add(new NPOIValue(base.InfoSheetName, 3, 0x1b, data.ToleranceOfPressureControlRangeLowerStr));
                setValues.Add(new NPOIValue(base.InfoSheetName, 4, 0x1b, data.ToleranceOfPressureControlRangeUpperStr));
                setValues.Add(new NPOIValue(base.InfoSheetName, 6, 0x1b, data.MaxErrorOfSetPointStr));
                setValues.Add(new NPOIValue(base.InfoSheetName, 7, 0x1b, data.ToleranceOfSetPointStr));
                setValues.Add(new NPOIValue(base.InfoSheetName, 1, 0x1d, data.MaxErrorOfRepeatabilityStr));
                setValues.Add(new NPOIValue(base.InfoSheetName, 2, 0x1d, data.ToleranceOfRepeatabilityStr));
                setValues.Add(new NPOIValue(base.InfoSheetName, 4, 0x1d, data.MaxErrorOfMinDifferentialGapStr));
                setValues.Add(new NPOIValue(base.InfoSheetName, 5, 0x1d, data.MaxErrorOfMaxDifferentialGapStr));
                setValues.Add(new NPOIValue(base.InfoSheetName, 6, 0x1d, data.ToleranceOfMinDifferentialGapStr));
                setValues.Add(new NPOIValue(base.InfoSheetName, 7, 0x1d, data.ToleranceOfMaxDifferentialGapStr));
                setValues.Add(new NPOIValue(base.InfoSheetName, 9, 0x1d, data.InsulationResistanceFirstValue));
                setValues.Add(new NPOIValue(base.InfoSheetName, 10, 0x1d, data.InsulationResistanceSecondValue));
                setValues.Add(new NPOIValue(base.InfoSheetName, 11, 0x1d, data.InsulationResistanceThirdValue));
                // Notes for the appearance check and insulation strength go in column 21, beside
                // their verdicts on rows 7 and 19.
                setValues.Add(new NPOIValue(base.InfoSheetName, 7, 21, data.TestItemOfAppearanceCheckWithCode.Note));
                setValues.Add(new NPOIValue(base.InfoSheetName, 0x13, 0x15, data.TestItemOfInsulationStrengthWithCode.Note));
            }
            return setValues;
        }

        /// <summary>
        /// Fills the test-item summary on the given sheet. Unlike the info overrides, it starts
        /// from an empty list rather than the base result, so nothing from the base class is
        /// included.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> setValues = new List<NPOIValue>();
            JJG544_2011_TestData data = testDataBase as JJG544_2011_TestData;
            if (data != null)
            {
                // Column 1 covers appearance, control range, set-point deviation, insulation
                // strength and the overall result, each verdict followed by its limit strings on
                // the rows below.
                setValues.Add(new NPOIValue(sheetName, 2, 1, this.GetCalItemSettingTxt(data.TestItemOfAppearanceCheckWithCode)));
                setValues.Add(new NPOIValue(sheetName, 4, 1, this.GetCalItemSettingTxt(data.TestItemOfPressureControlRangeWithCode)));
                setValues.Add(new NPOIValue(sheetName, 5, 1, data.PressureControlRangeLowerStr));
                setValues.Add(new NPOIValue(sheetName, 6, 1, data.PressureControlRangeUpperStr));
                setValues.Add(new NPOIValue(sheetName, 7, 1, data.ToleranceOfPressureControlRangeLowerStr));
                setValues.Add(new NPOIValue(sheetName, 8, 1, data.ToleranceOfPressureControlRangeUpperStr));
                setValues.Add(new NPOIValue(sheetName, 10, 1, this.GetCalItemSettingTxt(data.TestItemOfSetPointDeviationWithCode)));
                setValues.Add(new NPOIValue(sheetName, 11, 1, data.MaxErrorOfSetPointStr));
                setValues.Add(new NPOIValue(sheetName, 12, 1, data.ToleranceOfSetPointStr));
                setValues.Add(new NPOIValue(sheetName, 13, 1, data.ToleranceOfSetPointDoubleStr));
                setValues.Add(new NPOIValue(sheetName, 14, 1, this.GetCalItemSettingTxt(data.TestItemOfInsulationStrengthWithCode)));
                setValues.Add(new NPOIValue(sheetName, 0x11, 1, this.GetCalItemSettingTxt(data.TestResultWithCode)));
                // Column 3 repeats the same pattern for repeatability, differential gap and
                // insulation resistance.
                setValues.Add(new NPOIValue(sheetName, 2, 3, this.GetCalItemSettingTxt(data.TestItemOfRepeatabilityErrorWithCode)));
                setValues.Add(new NPOIValue(sheetName, 3, 3, data.MaxErrorOfRepeatabilityStr));
                setValues.Add(new NPOIValue(sheetName, 4, 3, data.ToleranceOfRepeatabilityStr));
                setValues.Add(new NPOIValue(sheetName, 6, 3, this.GetCalItemSettingTxt(data.TestItemOfDifferentialGapWithCode)));
                setValues.Add(new NPOIValue(sheetName, 7, 3, data.MaxErrorOfMinDifferentialGapStr));
                setValues.Add(new NPOIValue(sheetName, 8, 3, data.MaxErrorOfMaxDifferentialGapStr));
                setValues.Add(new NPOIValue(sheetName, 9, 3, data.ToleranceOfMinDifferentialGapStr));
                setValues.Add(new NPOIValue(sheetName, 10, 3, data.ToleranceOfMaxDifferentialGapStr));
                setValues.Add(new NPOIValue(sheetName, 12, 3, this.GetCalItemSettingTxt(data.TestItemOfInsulationResistanceWithCode)));
                setValues.Add(new NPOIValue(sheetName, 13, 3, data.InsulationResistanceFirstValue));
                setValues.Add(new NPOIValue(sheetName, 14, 3, data.InsulationResistanceSecondValue));
                setValues.Add(new NPOIValue(sheetName, 15, 3, data.InsulationResistanceThirdValue));
                // The failure text goes alone in column 4, row 2.
                setValues.Add(new NPOIValue(sheetName, 2, 4, data.NoPassContent));
                // Column 7 holds the numeric "Value" variants of the set-point, repeatability and
                // differential-gap limits.
                setValues.Add(new NPOIValue(sheetName, 2, 7, data.MaxErrorOfSetPointValueStr));
                setValues.Add(new NPOIValue(sheetName, 3, 7, data.ToleranceOfSetPointValueStr));
                setValues.Add(new NPOIValue(sheetName, 5, 7, data.MaxErrorOfHighSwitchingRepeatabilityValueStr));
                setValues.Add(new NPOIValue(sheetName, 6, 7, data.MaxErrorOfLowSwitchingRepeatabilityValueStr));
                setValues.Add(new NPOIValue(sheetName, 7, 7, data.ToleranceOfRepeatabilityValueStr));
                setValues.Add(new NPOIValue(sheetName, 9, 7, data.MaxErrorOfMinDifferentialGapValueStr));
                setValues.Add(new NPOIValue(sheetName, 10, 7, data.MaxErrorOfMaxDifferentialGapValueStr));
                setValues.Add(new NPOIValue(sheetName, 11, 7, data.ToleranceOfMinDifferentialGapValueStr));
                setValues.Add(new NPOIValue(sheetName, 12, 7, data.ToleranceOfMaxDifferentialGapValueStr));
            }
            return setValues;
        }

        /// <summary>
        /// Writes the raw readings for every calibration point and cycle, then one summary row per
        /// point in the final-result table starting at row 130.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> setValues = new List<NPOIValue>();
            JJG544_2011_TestData tData = testDataBase as JJG544_2011_TestData;
            if (tData != null)
            {
                // A null or empty PressureData list skips this table; the final-result table is
                // still handled below.
                if ((tData.PressureData != null) && (tData.PressureData.Count > 0))
                {
                    // PressureData is laid out point by point, with each point's cycles in
                    // sequence, so the index alone decides where the row goes.
                    for (int i = 0; i < tData.PressureData.Count; i++)
                    {
                        RoundTripPressureSwitchSetPointData data = tData.PressureData[i];
                        // A null entry is skipped, but its index is still consumed, so it leaves a
                        // blank row rather than shifting later entries up.
                        if (data == null)
                        {
                            continue;
                        }
                        // Cycle position picks a 35-row block and point position picks the row
                        // inside it. With Cycles = 3: i = 0 gives 24, i = 1 gives 24 + 35 = 59, i
                        // = 2 gives 94, and i = 3 gives 25. Profile.Cycles must be non-zero
                        // because it divides i.
                        int num2 = 0x18 + (i / tData.Profile.Cycles) + ((i % tData.Profile.Cycles) * 0x23);
                        // Entries whose CycleNumber is above 3 move down one further 35-row block.
                        if (data.CycleNumber > 3)
                        {
                            num2 += 0x23;
                        }
                        // Columns 1 to 14 hold the point's sequence number, its set point, the
                        // switching values, the deviations and the differential gaps with their
                        // percentages.
                        setValues.Add(new NPOIValue(sheetName, num2, 1, data.CalibrationPoint.SequenceNumber));
                        setValues.Add(new NPOIValue(sheetName, num2, 2, data.CalibrationPoint.BindingSetPoint));
                        setValues.Add(new NPOIValue(sheetName, num2, 3, data.HighSwitchingValueOfMinDifferentialGapStr));
                        setValues.Add(new NPOIValue(sheetName, num2, 4, data.HighSwitchingValueOfMaxDifferentialGapStr));
                        setValues.Add(new NPOIValue(sheetName, num2, 5, data.LowSwitchingValueOfMinDifferentialGapStr));
                        setValues.Add(new NPOIValue(sheetName, num2, 6, data.LowSwitchingValueOfMaxDifferentialGapStr));
                        setValues.Add(new NPOIValue(sheetName, num2, 7, data.HighSetPointDeviationStr));
                        setValues.Add(new NPOIValue(sheetName, num2, 8, data.HighSetPointDeviationPercent));
                        setValues.Add(new NPOIValue(sheetName, num2, 9, data.LowSetPointDeviationStr));
                        setValues.Add(new NPOIValue(sheetName, num2, 10, data.LowSetPointDeviationPercent));
                        setValues.Add(new NPOIValue(sheetName, num2, 11, data.DifferentialGapMinStr));
                        setValues.Add(new NPOIValue(sheetName, num2, 12, data.DifferentialGapPercentMinStr));
                        setValues.Add(new NPOIValue(sheetName, num2, 13, data.DifferentialGapMaxStr));
                        setValues.Add(new NPOIValue(sheetName, num2, 14, data.DifferentialGapPercentMaxStr));
                        // Columns 17 to 24 hold the ascending and descending set and reset
                        // readings, followed by their errors.
                        setValues.Add(new NPOIValue(sheetName, num2, 0x11, data.AscSetValue));
                        setValues.Add(new NPOIValue(sheetName, num2, 0x12, data.AscResetValue));
                        setValues.Add(new NPOIValue(sheetName, num2, 0x13, data.DescSetValue));
                        setValues.Add(new NPOIValue(sheetName, num2, 20, data.DescResetValue));
                        setValues.Add(new NPOIValue(sheetName, num2, 0x15, data.AscSetErrorValue));
                        setValues.Add(new NPOIValue(sheetName, num2, 0x16, data.AscResetErrorValue));
                        setValues.Add(new NPOIValue(sheetName, num2, 0x17, data.DescSetErrorValue));
                        setValues.Add(new NPOIValue(sheetName, num2, 0x18, data.DescResetErrorValue));
                        // Columns 25 and 26 take the switch type's ID and the type itself, but
                        // only for switch calibration points; for other points these cells are not
                        // written.
                        if (data.CalibrationPoint is SwitchCalibrationPointInfo)
                        {
                            setValues.Add(new NPOIValue(sheetName, num2, 0x19, (data.CalibrationPoint as SwitchCalibrationPointInfo).Type.ID));
                            setValues.Add(new NPOIValue(sheetName, num2, 0x1a, (data.CalibrationPoint as SwitchCalibrationPointInfo).Type));
                            PressureSwitchHighLowCalibrationPointInfo highLow = data.CalibrationPoint as PressureSwitchHighLowCalibrationPointInfo;
                            // Separate high and low set points exist only for the HighAndLow
                            // control type, so columns 27 and 28 stay unwritten for every other
                            // type.
                            if ((highLow != null) && (highLow.Type == Cal2.DomainModel.PressureSwitchSetPointControlType.HighAndLow))
                            {
                                setValues.Add(new NPOIValue(sheetName, num2, 0x1b, highLow.BindingHighSetPoint));
                                setValues.Add(new NPOIValue(sheetName, num2, 0x1c, highLow.BindingLowSetPoint));
                            }
                        }
                        // The altitude correction is written for every non-null entry, whatever
                        // the point type.
                        setValues.Add(new NPOIValue(sheetName, num2, 30, data.AltitudeCorrectionString));
                    }
                }
                // Each non-null final result takes the next row from 130 downward.
                if ((tData.PressureDataFinalResult != null) && (tData.PressureDataFinalResult.Count > 0))
                {
                    int startRow = 130;
                    foreach (PressureSwitchSetPointFinalResult result in tData.PressureDataFinalResult)
                    {
                        // Unlike the first loop, a null result here does not advance startRow, so
                        // later results move up and no blank row is left.
                        if (result == null)
                        {
                            continue;
                        }
                        setValues.Add(new NPOIValue(sheetName, startRow, 1, result.CalibrationPoint.SequenceNumber));
                        setValues.Add(new NPOIValue(sheetName, startRow, 2, result.CalibrationPoint.BindingSetPoint));
                        setValues.Add(new NPOIValue(sheetName, startRow, 3, result.HighSwitchingAverageValueString));
                        setValues.Add(new NPOIValue(sheetName, startRow, 4, result.LowSwitchingAverageValueString));
                        setValues.Add(new NPOIValue(sheetName, startRow, 5, result.SetPointDeviationString));
                        setValues.Add(new NPOIValue(sheetName, startRow, 6, result.SetPointDeviationPercent));
                        setValues.Add(new NPOIValue(sheetName, startRow, 7, result.HighSwitchingRepeatabilityErrorString));
                        setValues.Add(new NPOIValue(sheetName, startRow, 8, result.HighSwitchingRepeatabilityErrorPercent));
                        setValues.Add(new NPOIValue(sheetName, startRow, 9, result.LowSwitchingRepeatabilityErrorString));
                        setValues.Add(new NPOIValue(sheetName, startRow, 10, result.LowSwitchingRepeatabilityErrorPercent));
                        setValues.Add(new NPOIValue(sheetName, startRow, 11, result.DifferentialGapMinString));
                        setValues.Add(new NPOIValue(sheetName, startRow, 12, result.DifferentialGapPercentMinStr));
                        setValues.Add(new NPOIValue(sheetName, startRow, 13, result.DifferentialGapMaxString));
                        setValues.Add(new NPOIValue(sheetName, startRow, 14, result.DifferentialGapPercentMaxStr));
                        setValues.Add(new NPOIValue(sheetName, startRow, 0x11, result.SetPointDevistionMaxValueString));
                        // The switch type's ID and the type go in columns 19 and 20. Each result's
                        // CalibrationPoint must be a SwitchCalibrationPointInfo, because the cast
                        // result is used without a null check.
                        setValues.Add(new NPOIValue(sheetName, startRow, 0x13, ((result.CalibrationPoint as SwitchCalibrationPointInfo).Type).ID));
                        setValues.Add(new NPOIValue(sheetName, startRow, 20, (result.CalibrationPoint as SwitchCalibrationPointInfo).Type));
                        setValues.Add(new NPOIValue(sheetName, startRow, 0x15, result.IsSetPointDeviationPass));
                        setValues.Add(new NPOIValue(sheetName, startRow, 0x16, result.IsRepeatabilityErrorPass));
                        setValues.Add(new NPOIValue(sheetName, startRow, 0x17, result.IsSwitchingErrorPass));
                        // For HighAndLow points, the high and low set points go in columns 24 and
                        // 25. Column 2 then gets a second, localized entry that combines both
                        // values.
                        PressureSwitchHighLowCalibrationPointInfo info2 = (result.CalibrationPoint as PressureSwitchHighLowCalibrationPointInfo);
                        if ((info2 != null) && (info2.Type == Cal2.DomainModel.PressureSwitchSetPointControlType.HighAndLow))
                        {
                            setValues.Add(new NPOIValue(sheetName, startRow, 0x18, info2.BindingHighSetPoint));
                            setValues.Add(new NPOIValue(sheetName, startRow, 0x19, info2.BindingLowSetPoint));
                            // Built as the localized "high" label and the high value, a space,
                            // then the localized "low" label and the low value.
                            string setPointNote = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SWITCH_HIGH") + info2.BindingHighSetPoint + " " + LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SWITCH_LOW") + info2.BindingLowSetPoint;
                            // This entry targets the same cell as the plain BindingSetPoint added
                            // earlier in this row, and comes after it in the list.
                            setValues.Add(new NPOIValue(sheetName, startRow, 2, setPointNote));
                        }
                        // Set-point uncertainty cells are written only when both the uncertainty
                        // object and its value are present.
                        if (result.SetPointUncertainty?.Uncertainty != null)
                        {
                            // Column 28 gets the standard uncertainty, found by dividing the
                            // expanded value by the coverage factor; for example, 0.06 with K = 2
                            // gives 0.03. Columns 29, 30 and 31 then hold K, the expanded value
                            // and its text.
                            setValues.Add(new NPOIValue(sheetName, startRow, 0x1c, result.SetPointUncertainty.Uncertainty.Value / result.SetPointUncertainty.K));
                            setValues.Add(new NPOIValue(sheetName, startRow, 0x1d, result.SetPointUncertainty.K));
                            setValues.Add(new NPOIValue(sheetName, startRow, 30, result.SetPointUncertainty.Uncertainty.Value));
                            setValues.Add(new NPOIValue(sheetName, startRow, 0x1f, result.SetPointUncertainty.EUncertaintyString));
                        }
                        // The differential-gap uncertainty follows the same four-cell pattern, in
                        // columns 33 to 36.
                        if (result.DifferentialGapUncertainty?.Uncertainty != null)
                        {
                            setValues.Add(new NPOIValue(sheetName, startRow, 0x21, result.DifferentialGapUncertainty.Uncertainty.Value / result.DifferentialGapUncertainty.K));
                            setValues.Add(new NPOIValue(sheetName, startRow, 0x22, result.DifferentialGapUncertainty.K));
                            setValues.Add(new NPOIValue(sheetName, startRow, 0x23, result.DifferentialGapUncertainty.Uncertainty.Value));
                            setValues.Add(new NPOIValue(sheetName, startRow, 0x24, result.DifferentialGapUncertainty.EUncertaintyString));
                        }
                        // The row advances only after a result has been written.
                        startRow++;
                    }
                }
            }
            return setValues;
        }

        #endregion
    }
}
