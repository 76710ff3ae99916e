/*
 * Turns a pressure-switch calibration record into NPOIValue cell writes (sheet, row, column,
 * value) for a certificate spreadsheet, by overriding the export hooks of PressureExportDataBase.
 * Each override casts its input, either test data or the record's UUT info, to the pressure-switch
 * type. When that cast fails it returns an empty list, or only the base entries, so the mismatched
 * part adds nothing. GetData_TestDataInfo lays out the per-point table, GetData_TestItemInfo fills
 * the summary cells, and the two UUTInfo methods fill fixed cells on the info sheet. Every row and
 * column number is a fixed position in the certificate template.
 */
namespace Cal2.Wpf.Business.ExportData
{
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.SpreadSheet.CertificateTemplate;
    using System;
    using System.Collections.Generic;

    public class ISO17025_PressureSwitch_ExportData : PressureExportDataBase, Wpf.ModuleBase.ITelveria
    {
        /// <summary>
        /// Row 24 (0x18) is the same first row that GetData_TestDataInfo uses for the per-point
        /// table.
        /// </summary>
        private const int FIRSTLINE = 0x18;
        /// <summary>
        /// Matches the 15-row block height that GetData_TestDataInfo gives each calibration point.
        /// </summary>
        private const int INTERVALSROWNUMBER = 15;

        /// <summary>
        /// Starts from the base cover entries and appends the maximum set-point and dead-band
        /// deviation percentages for the chosen as-left or as-found pass. If that pass's test data
        /// is not the pressure-switch type, the base list comes back unchanged.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> coverResultInfo = base.GetCoverResultInfo(isAsLeft);
            ISO17025_PressureSwitch_TestData data = this.GetTestData(isAsLeft) as ISO17025_PressureSwitch_TestData;
            if (data != null)
            {
                coverResultInfo.AddRange(base.GetCoverParamResult(ExportDataBase.CoverResultItem.MAX_SETPOINT_ERROR, data.MaxSetPointDeviationPercentString, isAsLeft, null));
                coverResultInfo.AddRange(base.GetCoverParamResult(ExportDataBase.CoverResultItem.MAX_DEADBAND_ERROR, data.MaxDeadBandDeviationPercentString, isAsLeft, null));
            }
            return coverResultInfo;
        }

        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> list = new List<NPOIValue>();
            ISO17025_PressureSwitch_TestData testDataInfo = testDataBase as ISO17025_PressureSwitch_TestData;
            if (testDataInfo == null)
            {
                return list;
            }
            // A null or empty reading list yields an empty list, so the table area is left as the
            // template has it.
            if ((testDataInfo.SourcePressureData != null) && (testDataInfo.SourcePressureData.Count > 0))
            {
                for (int i = 0; i < testDataInfo.SourcePressureData.Count; i++)
                {
                    ISO17025_PressureSwitchSetPointData setPointData = testDataInfo.SourcePressureData[i];
                    if (setPointData != null)
                    {
                        // Profile.Points must hold at least one point here because its count is
                        // the divisor. Readings are ordered point-fastest: i % P picks the point's
                        // 15-row block and i / P picks the cycle row inside it. With P = 3 and i =
                        // 4, that is 24 + 1 + 1 * 15 = 40, the second cycle of the second point.
                        int num2 = 0x18 + ((i / testDataInfo.Profile.Points.Count) + ((i % testDataInfo.Profile.Points.Count) * 15));
                        list.Add(new NPOIValue(sheetName, num2, 1, setPointData.CycleIndex));
                        list.Add(new NPOIValue(sheetName, num2, 2, setPointData.CalibrationPoint.BindingSetPoint));
                        // Switch type and dead-band limits exist only on
                        // SwitchCalibrationPointInfo, so columns 3 to 5 stay blank for other point
                        // types.
                        SwitchCalibrationPointInfo calibrationPoint = setPointData.CalibrationPoint as SwitchCalibrationPointInfo;
                        if (calibrationPoint != null)
                        {
                            list.Add(new NPOIValue(sheetName, num2, 3, calibrationPoint.Type));
                            list.Add(new NPOIValue(sheetName, num2, 4, calibrationPoint.DeadBandMin));
                            list.Add(new NPOIValue(sheetName, num2, 5, calibrationPoint.DeadBandMax));
                        }
                        list.Add(new NPOIValue(sheetName, num2, 6, setPointData.SetValueString));
                        list.Add(new NPOIValue(sheetName, num2, 7, setPointData.ResetValueString));
                        list.Add(new NPOIValue(sheetName, num2, 8, setPointData.SetPointToleranceString));
                        list.Add(new NPOIValue(sheetName, num2, 9, setPointData.SetPointDeviationString));
                        list.Add(new NPOIValue(sheetName, num2, 10, setPointData.MaxSetPointDeviationString));
                        list.Add(new NPOIValue(sheetName, num2, 11, setPointData.SetPointDeadBandString));
                        list.Add(new NPOIValue(sheetName, num2, 12, setPointData.SetPointDeadBandDeviationString));
                        list.Add(new NPOIValue(sheetName, num2, 13, setPointData.MaxDeadBandDeviationString));
                        list.Add(new NPOIValue(sheetName, num2, 14, setPointData.TARString));
                        list.Add(new NPOIValue(sheetName, num2, 15, setPointData.CalibrationState));
                        // Columns 18 to 21 hold the standard uncertainty (expanded divided by K),
                        // K, the expanded value and its display string. With an expanded
                        // uncertainty of 0.02 and K = 2, column 18 gets 0.01. The block is skipped
                        // when no set-point uncertainty was computed.
                        if (setPointData.SetPointUncertainty?.Uncertainty != null)
                        {
                            list.Add(new NPOIValue(sheetName, num2, 0x12, setPointData.SetPointUncertainty.Uncertainty.Value / setPointData.SetPointUncertainty.K));
                            list.Add(new NPOIValue(sheetName, num2, 0x13, setPointData.SetPointUncertainty.K));
                            list.Add(new NPOIValue(sheetName, num2, 20, setPointData.SetPointUncertainty.Uncertainty.Value));
                            list.Add(new NPOIValue(sheetName, num2, 0x15, setPointData.SetPointUncertainty.EUncertaintyString));
                        }
                        // Same four-column pattern for the differential-gap uncertainty, placed in
                        // columns 22 to 25, to the right of the set-point block.
                        if (setPointData.DifferentialGapUncertainty?.Uncertainty != null)
                        {
                            list.Add(new NPOIValue(sheetName, num2, 0x16, setPointData.DifferentialGapUncertainty.Uncertainty.Value / setPointData.DifferentialGapUncertainty.K));
                            list.Add(new NPOIValue(sheetName, num2, 0x17, setPointData.DifferentialGapUncertainty.K));
                            list.Add(new NPOIValue(sheetName, num2, 0x18, setPointData.DifferentialGapUncertainty.Uncertainty.Value));
                            list.Add(new NPOIValue(sheetName, num2, 0x19, setPointData.DifferentialGapUncertainty.EUncertaintyString));
                        }
                    }
                }
            }
            return list;
        }

        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> list = new List<NPOIValue>();
            ISO17025_PressureSwitch_TestData testDataInfo = testDataBase as ISO17025_PressureSwitch_TestData;
            if (testDataInfo == null)
            {
                return list;
            }
            // Rows 2 and 4 hold the absolute and percent maximum deviations. Column 1 is for set
            // point, column 3 for dead band, and the overall test result goes in row 2, column 5.
            list.Add(new NPOIValue(sheetName, 2, 1, testDataInfo.MaxSetPointDeviationString));
            list.Add(new NPOIValue(sheetName, 4, 1, testDataInfo.MaxSetPointDeviationPercentString));
            list.Add(new NPOIValue(sheetName, 2, 3, testDataInfo.MaxDeadBandDeviationString));
            list.Add(new NPOIValue(sheetName, 4, 3, testDataInfo.MaxDeadBandDeviationPercentString));
            list.Add(new NPOIValue(sheetName, 2, 5, testDataInfo.TestResult));
            return list;
        }

        /// <summary>
        /// Returns no entries, so this export writes no calibration-result block on the info sheet.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo() =>
            new List<NPOIValue>();

        /// <summary>
        /// Fills column 1 of the info sheet, rows 3 to 41, with the device's identity and customer
        /// fields. Nothing is written when the record's UUT info is not a PressureSwitchInfo.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            PressureSwitchInfo calRecord = this.CalRecord.UUTInfo as PressureSwitchInfo;
            if (calRecord != null)
            {
                list.Add(new NPOIValue(this.InfoSheetName, 3, 1, calRecord.UUTID));
                list.Add(new NPOIValue(this.InfoSheetName, 5, 1, calRecord.UUTType));
                // A missing category is shown as the localized default category name instead of a
                // blank cell.
                list.Add(new NPOIValue(this.InfoSheetName, 6, 1, (calRecord.Catagory == null) ? Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUTCATEGORIES_DEFAULT") : calRecord.Catagory.Name));
                list.Add(new NPOIValue(this.InfoSheetName, 7, 1, calRecord.UUTName));
                list.Add(new NPOIValue(this.InfoSheetName, 9, 1, calRecord.Model));
                list.Add(new NPOIValue(this.InfoSheetName, 11, 1, calRecord.FactoryNo));
                list.Add(new NPOIValue(this.InfoSheetName, 13, 1, calRecord.SampleNo));
                list.Add(new NPOIValue(this.InfoSheetName, 15, 1, calRecord.ConsignationNo));
                list.Add(new NPOIValue(this.InfoSheetName, 0x11, 1, calRecord.Manufacturer));
                list.Add(new NPOIValue(this.InfoSheetName, 0x13, 1, calRecord.ManufactureDate));
                list.Add(new NPOIValue(this.InfoSheetName, 0x15, 1, calRecord.WorkMeidum));
                list.Add(new NPOIValue(this.InfoSheetName, 0x17, 1, calRecord.Uncertainty));
                list.Add(new NPOIValue(this.InfoSheetName, 0x18, 1, calRecord.EUncertainty));
                list.Add(new NPOIValue(this.InfoSheetName, 0x19, 1, calRecord.Customer));
                list.Add(new NPOIValue(this.InfoSheetName, 0x1a, 1, calRecord.CustomerAddress));
                list.Add(new NPOIValue(this.InfoSheetName, 0x1c, 1, calRecord.ReserveNoOne));
                list.Add(new NPOIValue(this.InfoSheetName, 0x1d, 1, calRecord.ReserveNoTwo));
                list.Add(new NPOIValue(this.InfoSheetName, 0x1f, 1, calRecord.OriginalAccuracy));
                list.Add(new NPOIValue(this.InfoSheetName, 0x21, 1, calRecord.Remark));
                list.Add(new NPOIValue(this.InfoSheetName, 0x23, 1, calRecord.InstallMode));
                list.Add(new NPOIValue(this.InfoSheetName, 0x25, 1, calRecord.ConnectionType));
                list.Add(new NPOIValue(this.InfoSheetName, 0x27, 1, calRecord.OtherInformation));
                list.Add(new NPOIValue(this.InfoSheetName, 0x29, 1, calRecord.DUTNo));
            }
            return list;
        }

        /// <summary>
        /// Fills column 3 of the info sheet with switch type, range, accuracy and resolution.
        /// UserField goes to row 3, column 17.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            PressureSwitchInfo calRecord = this.CalRecord.UUTInfo as PressureSwitchInfo;
            if (calRecord != null)
            {
                list.Add(new NPOIValue(this.InfoSheetName, 3, 3, calRecord.SwitchType));
                list.Add(new NPOIValue(this.InfoSheetName, 5, 3, calRecord.Range));
                // Range must be non-null with Down and Up set, since their P values are read
                // directly for the lower and upper limits.
                list.Add(new NPOIValue(this.InfoSheetName, 7, 3, calRecord.Range.Down.P));
                list.Add(new NPOIValue(this.InfoSheetName, 9, 3, calRecord.Range.Up.P));
                list.Add(new NPOIValue(this.InfoSheetName, 11, 3, calRecord.Range.Unit));
                list.Add(new NPOIValue(this.InfoSheetName, 13, 3, calRecord.Accuracy));
                list.Add(new NPOIValue(this.InfoSheetName, 0x19, 3, calRecord.Resolution));
                list.Add(new NPOIValue(this.InfoSheetName, 3, 0x11, calRecord.UserField));
            }
            // The cycle count is written whether or not the UUT cast above succeeded, but only
            // when test data and its profile are present.
            if (this.TestData != null && this.TestData.Profile != null)
                list.Add(new NPOIValue(this.InfoSheetName, 0x43, 3, this.TestData.Profile.Cycles));
            return list;
        }
    }
}
