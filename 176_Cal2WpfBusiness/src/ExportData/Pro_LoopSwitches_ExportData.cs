/*
 * Turns a loop limit switch and alarm calibration record into a list of NPOIValue cell assignments
 * for a certificate spreadsheet template, each pairing a sheet name and a cell address with a
 * value. Separate overrides of ProcessExportDataBase fill the info, data and cover sheets. Each
 * reads from CalRecord: the UUT info, the as-found and as-left records, and set-point
 * configuration taken from a clone of the test data's profile. GetData1 and GetData2 walk every
 * set point and every cycle within it, writing one row per set point and a verdict per cycle.
 * Static fields shared by all instances set the first data row, the cycle block width and a unit
 * suffix.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// No override here touches a workbook; each one only builds and returns NPOIValue entries for
    /// the caller to apply.
    /// </summary>
    public class Pro_LoopSwitches_ExportData : ProcessExportDataBase, ITelveria
    {
        /// <summary>
        /// Writes the input type's display name, the upper and lower limits, the unit and a
        /// combined range text into column D of the info sheet, then repeats the same five values
        /// in rows 36 to 44. The range text puts the lower limit first, so down 0, up 100 and unit
        /// kPa give "(0~100)kPa".
        /// </summary>
        public override IEnumerable<NPOIValue> GetUUTInfo_IndexInfoWithChanged()
        {
            List<NPOIValue> result = new List<NPOIValue>();
            LOOPLimitSwitchesAlarmsGaugeInfo uutInfo = CalRecord.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo;
            result.Add(new NPOIValue(InfoSheetName, $@"D,12", uutInfo.InputSeletedItem.DisplayName));
            result.Add(new NPOIValue(InfoSheetName, $@"D,14", uutInfo.InputUpValue));
            result.Add(new NPOIValue(InfoSheetName, $@"D,16", uutInfo.InputDownValue));
            result.Add(new NPOIValue(InfoSheetName, $@"D,18", uutInfo.InputUnitStr));
            result.Add(new NPOIValue(InfoSheetName, $@"D,20", $@"({uutInfo.InputDownValue.ToString()}~{uutInfo.InputUpValue.ToString()}){uutInfo.InputUnitStr}"));
            result.Add(new NPOIValue(InfoSheetName, $@"D,36", uutInfo.InputSeletedItem.DisplayName));
            result.Add(new NPOIValue(InfoSheetName, $@"D,38", uutInfo.InputUpValue));
            result.Add(new NPOIValue(InfoSheetName, $@"D,40", uutInfo.InputDownValue));
            result.Add(new NPOIValue(InfoSheetName, $@"D,42", uutInfo.InputUnitStr));
            result.Add(new NPOIValue(InfoSheetName, $@"D,44", $@"({uutInfo.InputDownValue.ToString()}~{uutInfo.InputUpValue.ToString()}){uutInfo.InputUnitStr}"));
            return result;
        }
        /// <summary>
        /// Passed with the cycle index to GetTemplateLocationStr for every per-cycle cell; because
        /// it is public static, changing it moves the layout for every instance.
        /// </summary>
        public static int OneCycleWidthInExcel = 11;
        /// <summary>
        /// Set point i is written on row FirstDataRow + i, so the set point at index 2 lands on row
        /// 8.
        /// </summary>
        public static int FirstDataRow = 6;
        /// <summary>
        /// Appended after the max reading error and tolerance texts on the data sheets and the
        /// cover sheet; it is static and shared by all instances.
        /// </summary>
        public static string DataUnit = string.Empty;
        public override IEnumerable<NPOIValue> GetData1()
        {
            List<NPOIValue> result = new List<NPOIValue>();
            // If the as-found record is not loop switch test data, the else branch at the end runs
            // instead.
            Process_LOOP_LimitSwitchesAlarms_TestData pro_LOOP_LimitSwitchesAlarms_TestData = CalRecord.AsFoundData as Process_LOOP_LimitSwitchesAlarms_TestData;
            // Configuration comes from the profile of TestData, not of the as-found record; the ?.
            // yields a null profile when TestData is null, and the clone means configPoints is
            // read from a copy.
            LOOPLimitSwitchesAlarmsCalibrationProfile profile = CalRecord.TestData?.Profile.Clone() as LOOPLimitSwitchesAlarmsCalibrationProfile;
            ObservableCollection<CalibrationPointInfo> configPoints = new ObservableCollection<CalibrationPointInfo>();
            // Without a profile configPoints stays empty, and the configuration columns of any
            // point without a configured entry are then left blank.
            if (profile != null)
            {
                configPoints = profile.Points;
            }
            if (pro_LOOP_LimitSwitchesAlarms_TestData != null)
            {
                // Fills the header cells B38, B42 and B44 of both data sheets from the as-found
                // record, with B44 prefixed by ±; GetData2 emits the same three Data2 cells again
                // from the as-left record.
                result.Add(new NPOIValue(Data1SheetName, $@"B,{38}", pro_LOOP_LimitSwitchesAlarms_TestData.ToleranceOfBaseStr));
                result.Add(new NPOIValue(Data1SheetName, $@"B,{42}", $"{pro_LOOP_LimitSwitchesAlarms_TestData.MaxReadingErrorStr}{DataUnit}"));
                result.Add(new NPOIValue(Data1SheetName, $@"B,{44}", $"±{pro_LOOP_LimitSwitchesAlarms_TestData.ToleranceOfBase.ToString()}{DataUnit}"));
                result.Add(new NPOIValue(Data2SheetName, $@"B,{38}", pro_LOOP_LimitSwitchesAlarms_TestData.ToleranceOfBaseStr));
                result.Add(new NPOIValue(Data2SheetName, $@"B,{42}", $"{pro_LOOP_LimitSwitchesAlarms_TestData.MaxReadingErrorStr}{DataUnit}"));
                result.Add(new NPOIValue(Data2SheetName, $@"B,{44}", $"±{pro_LOOP_LimitSwitchesAlarms_TestData.ToleranceOfBase.ToString()}{DataUnit}"));
                ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData> sourceProcessData = pro_LOOP_LimitSwitchesAlarms_TestData.SourceProcessData;
                if (sourceProcessData != null && sourceProcessData.Count > 0)
                {
                    for (int spcount = 0; spcount < sourceProcessData.Count; spcount++)
                    {
                        LOOPLimitSwitchesAlarms_SetPointData setPointData = sourceProcessData[spcount];
                        // Columns A and B of the row hold the sequence number and the set point; a
                        // set point with no cycles gets only these two cells.
                        result.Add(new NPOIValue(Data1SheetName, $@"A,{(FirstDataRow + spcount).ToString()}", setPointData.SequenceNumber));
                        result.Add(new NPOIValue(Data1SheetName, $@"B,{(FirstDataRow + spcount).ToString()}", setPointData.SetPoint));

                        if (setPointData.SetPointDataList.Count > 0)
                        {
                            for (int actualCount = 0; actualCount < setPointData.SetPointDataList.Count; actualCount++)
                            {
                                // Profile points are matched to SourceProcessData by position, so
                                // configuration is written only when the profile has an entry at
                                // the same index. These cells always pass cycle index 0, so every
                                // pass of the cycle loop targets the same C to F cells with the
                                // same values for this row.
                                if (configPoints != null && configPoints.Count > spcount)
                                {
                                    result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, 0, (FirstDataRow + spcount)), (configPoints[spcount] as Pro_SwitchCalibrationPointInfo).Type));
                                    result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, 0, (FirstDataRow + spcount)), (configPoints[spcount] as Pro_SwitchCalibrationPointInfo).SwitchState.ToString()));
                                    result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, 0, (FirstDataRow + spcount)), (configPoints[spcount] as Pro_SwitchCalibrationPointInfo).DeadBandMin));
                                    result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, 0, (FirstDataRow + spcount)), (configPoints[spcount] as Pro_SwitchCalibrationPointInfo).DeadBandMax));
                                }
                                LOOPLimitSwitchesAlarms_SingleCyclePointData spData = setPointData.SetPointDataList[actualCount];
                                // Columns G to J are written per cycle; actualCount is passed as
                                // the cycle index so each cycle gets its own block.
                                result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, actualCount, (FirstDataRow + spcount)), spData.SetValueStr));
                                result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, actualCount, (FirstDataRow + spcount)), spData.ResetValueStr));
                                result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, actualCount, (FirstDataRow + spcount)), spData.SetPointErrorStr));
                                result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, actualCount, (FirstDataRow + spcount)), spData.SetResetDiffValueStr));
                                // If no configuration point matches, this stays NaN, which later
                                // fails the == 0 test and marks the cycle as not passed.
                                double CoverSetResetDifferenceTolerance = double.NaN;//死区差偏离的数值
                                string DifferencePCRange = string.Empty;//死区差偏
                                if (configPoints != null && configPoints.Count > spcount)
                                {
                                    // Measures how far the set/reset difference lies outside the
                                    // dead band [DeadBandMin, DeadBandMax]. Below the band the
                                    // result is negative, above it positive, and inside it zero.
                                    // With min 0.5 and max 1.5, a difference of 0.2 gives -0.3,
                                    // 2.0 gives 0.5 and 1.0 gives 0.
                                    if (spData.SetResetDiffValue < (configPoints[spcount] as Pro_SwitchCalibrationPointInfo).DeadBandMin)
                                        CoverSetResetDifferenceTolerance = spData.SetResetDiffValue - (configPoints[spcount] as Pro_SwitchCalibrationPointInfo).DeadBandMin;
                                    else if (spData.SetResetDiffValue > (configPoints[spcount] as Pro_SwitchCalibrationPointInfo).DeadBandMax)
                                        CoverSetResetDifferenceTolerance = spData.SetResetDiffValue - (configPoints[spcount] as Pro_SwitchCalibrationPointInfo).DeadBandMax;
                                    else
                                        CoverSetResetDifferenceTolerance = 0;
                                    // Rounds using the as-found record's UUTDecimalDigits and
                                    // turns the result into text; column K is written only inside
                                    // this branch, so rows without a configuration point get no K
                                    // cell.
                                    if (!double.IsNaN(CoverSetResetDifferenceTolerance))
                                        DifferencePCRange = DecimalDigitsRound.Round(CoverSetResetDifferenceTolerance, CalRecord.AsFoundData.UUTDecimalDigits);
                                    result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, actualCount, (FirstDataRow + spcount)), DifferencePCRange));
                                }
                                // A cycle passes only when the dead band deviation is exactly zero
                                // and the absolute set point error does not exceed the absolute
                                // base tolerance. With tolerance 0.5 and deviation 0, an error of
                                // -0.3 passes and 0.6 fails.
                                bool asFoundPass = CoverSetResetDifferenceTolerance == 0 && Math.Abs(spData.SetPointError) <= Math.Abs(pro_LOOP_LimitSwitchesAlarms_TestData.ToleranceOfBase);
                                // The verdict is written as a localized pass or fail string looked
                                // up through LanguageHelper.
                                result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, actualCount, (FirstDataRow + spcount)), (asFoundPass ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS"))));
                            }
                        }
                    }
                }
            }
            else
            {
                // When there is no usable as-found record, the only entry returned is an empty
                // string for A1 of the first data sheet.
                result.Add(new NPOIValue(Data1SheetName, @"A1", ""));
            }
            return result;
        }

        /// <summary>
        /// Builds the same layout on the second data sheet from the as-left record. It differs from
        /// GetData1 in several ways: SwitchState is written as a value rather than text, rounding
        /// digits come from TestData, and the verdict comes from the set point's Passed flag. It
        /// returns an empty list when the as-left record is not loop switch test data.
        /// </summary>
        public override IEnumerable<NPOIValue> GetData2()
        {
            List<NPOIValue> result = new List<NPOIValue>();
            Process_LOOP_LimitSwitchesAlarms_TestData pro_LOOP_LimitSwitchesAlarms_TestData = CalRecord.AsLeftData as Process_LOOP_LimitSwitchesAlarms_TestData;
            // Uses the same cloned TestData profile as GetData1, so as-found and as-left rows
            // share one configuration.
            LOOPLimitSwitchesAlarmsCalibrationProfile profile = CalRecord.TestData?.Profile.Clone() as LOOPLimitSwitchesAlarmsCalibrationProfile;
            ObservableCollection<CalibrationPointInfo> configPoints = new ObservableCollection<CalibrationPointInfo>();
            if (profile != null)
            {
                configPoints = profile.Points;
            }
            if (pro_LOOP_LimitSwitchesAlarms_TestData != null)
            {
                result.Add(new NPOIValue(Data2SheetName, $@"B,{38}", pro_LOOP_LimitSwitchesAlarms_TestData.ToleranceOfBaseStr));
                result.Add(new NPOIValue(Data2SheetName, $@"B,{42}", $"{pro_LOOP_LimitSwitchesAlarms_TestData.MaxReadingErrorStr}{DataUnit}"));
                result.Add(new NPOIValue(Data2SheetName, $@"B,{44}", $"±{pro_LOOP_LimitSwitchesAlarms_TestData.ToleranceOfBase.ToString()}{DataUnit}"));

                ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData> sourceProcessData = pro_LOOP_LimitSwitchesAlarms_TestData.SourceProcessData;
                if (sourceProcessData != null && sourceProcessData.Count > 0)
                {
                    for (int spcount = 0; spcount < sourceProcessData.Count; spcount++)
                    {
                        LOOPLimitSwitchesAlarms_SetPointData setPointData = sourceProcessData[spcount];
                        result.Add(new NPOIValue(Data2SheetName, $@"A,{FirstDataRow + spcount}", setPointData.SequenceNumber));
                        result.Add(new NPOIValue(Data2SheetName, $@"B,{FirstDataRow + spcount}", setPointData.SetPoint));

                        if (setPointData.SetPointDataList.Count > 0)
                        {
                            for (int actualCount = 0; actualCount < setPointData.SetPointDataList.Count; actualCount++)
                            {
                                // Same positional match between profile points and set points as
                                // in GetData1; cycle index 0 keeps C to F in the row's first
                                // block.
                                if (configPoints != null && configPoints.Count > spcount)
                                {
                                    result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, 0, (FirstDataRow + spcount)), (configPoints[spcount] as Pro_SwitchCalibrationPointInfo).Type));
                                    result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, 0, (FirstDataRow + spcount)), (configPoints[spcount] as Pro_SwitchCalibrationPointInfo).SwitchState));
                                    result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, 0, (FirstDataRow + spcount)), (configPoints[spcount] as Pro_SwitchCalibrationPointInfo).DeadBandMin));
                                    result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, 0, (FirstDataRow + spcount)), (configPoints[spcount] as Pro_SwitchCalibrationPointInfo).DeadBandMax));
                                }
                                LOOPLimitSwitchesAlarms_SingleCyclePointData spData = setPointData.SetPointDataList[actualCount];
                                result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, actualCount, (FirstDataRow + spcount)), spData.SetValueStr));
                                result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, actualCount, (FirstDataRow + spcount)), spData.ResetValueStr));
                                result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, actualCount, (FirstDataRow + spcount)), spData.SetPointErrorStr));
                                result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, actualCount, (FirstDataRow + spcount)), spData.SetResetDiffValueStr));//可能带有"-"号
                                double CoverSetResetDifferenceTolerance = double.NaN;//死区差偏离的数值
                                string DifferencePCRange = string.Empty;//死区差偏
                                // Same dead band deviation rule as GetData1: negative below
                                // DeadBandMin, positive above DeadBandMax, zero inside.
                                if (configPoints != null && configPoints.Count > spcount)
                                {
                                    if (spData.SetResetDiffValue < (configPoints[spcount] as Pro_SwitchCalibrationPointInfo).DeadBandMin)
                                        CoverSetResetDifferenceTolerance = spData.SetResetDiffValue - (configPoints[spcount] as Pro_SwitchCalibrationPointInfo).DeadBandMin;
                                    else if (spData.SetResetDiffValue > (configPoints[spcount] as Pro_SwitchCalibrationPointInfo).DeadBandMax)
                                        CoverSetResetDifferenceTolerance = spData.SetResetDiffValue - (configPoints[spcount] as Pro_SwitchCalibrationPointInfo).DeadBandMax;
                                    else
                                        CoverSetResetDifferenceTolerance = 0;
                                    // Rounds with the digit count of CalRecord.TestData rather
                                    // than of the as-left record.
                                    if (!double.IsNaN(CoverSetResetDifferenceTolerance))
                                        DifferencePCRange = DecimalDigitsRound.Round(CoverSetResetDifferenceTolerance, CalRecord.TestData.UUTDecimalDigits);
                                    result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, actualCount, (FirstDataRow + spcount)), DifferencePCRange));
                                }
                                bool asLeftPass = CoverSetResetDifferenceTolerance == 0 && Math.Abs(spData.SetPointError) <= Math.Abs(pro_LOOP_LimitSwitchesAlarms_TestData.ToleranceOfBase);
                                // The verdict is taken from setPointData.Passed, with a null flag
                                // counted as fail through GetValueOrDefault. The same text is
                                // written on every cycle of the set point.
                                result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, actualCount, (FirstDataRow + spcount)), (setPointData.Passed.GetValueOrDefault() ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS"))));
                            }
                        }
                    }
                }
            }
            // Holds only the header cells and the rows built above, or nothing when the as-left
            // record is missing.
            return result;
        }

        /// <summary>
        /// Adds to the base cover entries the input range text at row 5, column 3 of the cover
        /// sheet, for example "(0~100)kPa". Nothing is added when the UUT info is not loop switch
        /// gauge info.
        /// </summary>
        protected override List<NPOIValue> GetCoverInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> result = base.GetCoverInfo_UUTInfo_UUTIndexInfo();
            LOOPLimitSwitchesAlarmsGaugeInfo uutInfo = CalRecord.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo;
            if (uutInfo != null)
                result.Add(new NPOIValue(CoverInfoSheetName, 5, 3, $@"({uutInfo.InputDownValue.ToString()}~{uutInfo.InputUpValue.ToString()}){uutInfo.InputUnitStr}"));
            return result;
        }

        /// <summary>
        /// Adds to the base result entries the indicator error and the ± base tolerance, both with
        /// DataUnit appended. They come from the record GetTestData returns for the isAsLeft flag,
        /// and isAsLeft is passed on so GetCoverParamResult can place them. Nothing is added when
        /// that record is not loop switch test data.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> result = base.GetCoverResultInfo(isAsLeft);

            Process_LOOP_LimitSwitchesAlarms_TestData testdata = GetTestData(isAsLeft) as Process_LOOP_LimitSwitchesAlarms_TestData;
            if (testdata != null)
            {
                result.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, $"{testdata.MaxReadingErrorStr}{DataUnit}", isAsLeft));
                result.AddRange(GetCoverParamResult(CoverResultItem.TOLERANCE, $"±{testdata.ToleranceOfBase.ToString()}{DataUnit}", isAsLeft));
            }
            return result;
        }
    }
}
