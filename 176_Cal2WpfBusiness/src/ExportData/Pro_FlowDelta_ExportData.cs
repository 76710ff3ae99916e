/*
 * Builds the cell writes, as lists of NPOIValue, that fill a calibration-certificate spreadsheet
 * template for a differential-pressure flowmeter record: device input and output ranges,
 * per-set-point as-found and as-left readings, and cover-page results.
 * GetUUTInfo_IndexInfoWithChanged writes the range cells on the info sheet and stores the output
 * unit name in the static DataUnit. GetData1, GetData2 and GetCoverResultInfo append DataUnit to
 * their error and tolerance texts, so it must run before them for those texts to carry a unit.
 * GetData1 and GetData2 share one layout: four summary cells in column B, then one row per set
 * point starting at FirstDataRow, with a block of cells for each measurement cycle. The two cover
 * overrides start from the base-class lists and add the input range and the maximum-error,
 * hysteresis and tolerance results.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.UUTInfo.Process;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Exports as-found and as-left data for differential-pressure flowmeter records, using
    /// CalRecord, the sheet names and the cover helpers inherited from ProcessExportDataBase.
    /// </summary>
    public class Pro_FlowDelta_ExportData : ProcessExportDataBase, ITelveria
    {
        #region properties

        /// <summary>
        /// 在excel里面这些数据每隔多少列出现一次
        /// </summary>
        public static int OneCycleWidthInExcel = 13;
        /// <summary>
        /// 数据开始行
        /// </summary>
        public static int FirstDataRow = 6;

        /// <summary>
        /// Because this is static, every instance shares it, and it keeps the last unit set by
        /// GetUUTInfo_IndexInfoWithChanged until that method runs again; it stays empty if that
        /// method has not run.
        /// </summary>
        public static string DataUnit = String.Empty;

        #endregion

        #region functions

        /// <summary>
        /// Fills the input block (D12 to D20) and the output block (D36 to D44) on the info sheet,
        /// with each cell two rows below the previous one, and records the output unit for the data
        /// and cover methods.
        /// </summary>
        public override IEnumerable<NPOIValue> GetUUTInfo_IndexInfoWithChanged()
        {
            List<NPOIValue> npoiValues = new List<NPOIValue>();

            // Expects UUTInfo to be a FLOWDeltaPressureFlowmetersGaugeInfo, because the result of
            // the cast is used with no null check.
            FLOWDeltaPressureFlowmetersGaugeInfo info = base.CalRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
            // Sets the shared unit suffix, so later summary texts such as a max reading error of
            // 0.12 become 0.12 plus this unit name.
            DataUnit = info.OutputSeletedItem.Name;
            // The input unit name is written twice, at D12 and again at D18.
            npoiValues.Add(new NPOIValue(this.InfoSheetName, "D,12", info.InputSeletedItem.Name));
            npoiValues.Add(new NPOIValue(this.InfoSheetName, "D,14", info.InputUpValue));
            npoiValues.Add(new NPOIValue(this.InfoSheetName, "D,16", info.InputDownValue));
            npoiValues.Add(new NPOIValue(this.InfoSheetName, "D,18", info.InputSeletedItem.Name));
            // The range text is low~high followed by the unit; for example, a down value of 0, an
            // up value of 100 and unit kPa give (0~100)kPa.
            npoiValues.Add(new NPOIValue(this.InfoSheetName, "D,20", "(" + info.InputDownValue.ToString() + "~" + info.InputUpValue.ToString() + ")" + info.InputSeletedItem.Name));

            // The output side repeats the input layout twenty-four rows lower, using the output
            // values and unit.
            npoiValues.Add(new NPOIValue(this.InfoSheetName, "D,36", info.OutputSeletedItem.Name));
            npoiValues.Add(new NPOIValue(this.InfoSheetName, "D,38", info.OutputUpValue));
            npoiValues.Add(new NPOIValue(this.InfoSheetName, "D,40", info.OutputDownValue));
            npoiValues.Add(new NPOIValue(this.InfoSheetName, "D,42", info.OutputSeletedItem.Name));
            npoiValues.Add(new NPOIValue(this.InfoSheetName, "D,44", "(" + info.OutputDownValue.ToString() + "~" + info.OutputUpValue.ToString() + ")" + info.OutputSeletedItem.Name));

            return npoiValues;
        }

        /// <summary>
        /// Exports the as-found test data to the Data1 sheet and also writes the as-found summary
        /// cells on the Data2 sheet.
        /// </summary>
        public override IEnumerable<NPOIValue> GetData1()
        {
            List<NPOIValue> npoiValues = new List<NPOIValue>();

            // If AsFoundData is missing or is another test-data type, the cast yields null and
            // control goes to the else branch.
            Process_FLOW_DeltaPressureFlowmeters_TestData data = this.CalRecord.AsFoundData as Process_FLOW_DeltaPressureFlowmeters_TestData;
            if (data != null)
            {
                var sourceData = data.SourceProcessData;
                // Summary cells B38, B40, B42 and B44 (37 plus 1, 3, 5 and 7) hold the tolerance
                // text, max hysteresis error, max reading error and ±tolerance; the last three get
                // DataUnit appended.
                npoiValues.Add(new NPOIValue(Data1SheetName, "B," + (37 + 1).ToString(), data.ToleranceOfBaseStr));
                npoiValues.Add(new NPOIValue(Data1SheetName, "B," + (37 + 3).ToString(), data.MaxHysterisisErrorStr + DataUnit));
                npoiValues.Add(new NPOIValue(Data1SheetName, "B," + (37 + 5).ToString(), data.MaxReadingErrorStr + DataUnit));
                npoiValues.Add(new NPOIValue(Data1SheetName, "B," + (37 + 7).ToString(), "±" + data.ToleranceOfBase.ToString() + DataUnit));

                // The same four cells on the Data2 sheet are filled from as-found values here, and
                // GetData2 writes the same cells from as-left values when as-left data exists.
                npoiValues.Add(new NPOIValue(Data2SheetName, "B," + (37 + 1).ToString(), data.ToleranceOfBaseStr));
                npoiValues.Add(new NPOIValue(Data2SheetName, "B," + (37 + 3).ToString(), data.MaxHysterisisErrorStr + DataUnit));
                npoiValues.Add(new NPOIValue(Data2SheetName, "B," + (37 + 5).ToString(), data.MaxReadingErrorStr + DataUnit));
                npoiValues.Add(new NPOIValue(Data2SheetName, "B," + (37 + 7).ToString(), "±" + data.ToleranceOfBase.ToString() + DataUnit));

                if (sourceData != null && sourceData.Count > 0)
                {
                    // Set point i goes to row FirstDataRow + i, so with FirstDataRow 6 the first
                    // set point lands on row 6 and the third on row 8; column A gets its sequence
                    // number and column B its set point.
                    for (int i = 0; i < sourceData.Count; i++)
                    {
                        FLOWDeltaPressureFlowmeters_SetPointData setPointData = sourceData[i];
                        npoiValues.Add(new NPOIValue(Data1SheetName, "A," + (FirstDataRow + i).ToString(), setPointData.SequenceNumber));
                        npoiValues.Add(new NPOIValue(Data1SheetName, "B," + (FirstDataRow + i).ToString(), setPointData.SetPoint));

                        if (setPointData.SetPointDataList.Count > 0)
                        {
                            // Every cycle j of a set point stays on that set point's row; the
                            // helper places the cycle's twelve columns, C through N, from j and
                            // OneCycleWidthInExcel, which the field comment gives as the repeat
                            // width of one cycle.
                            for (int j = 0; j < setPointData.SetPointDataList.Count; j++)
                            {
                                FLOWDeltaPressureFlowmeters_SingleCyclePointData singleCycle = setPointData.SetPointDataList[j];

                                npoiValues.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.AscRefValueStr));
                                npoiValues.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.DescRefValueStr));
                                npoiValues.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.AscRefEMFValueStr));
                                npoiValues.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.DescRefEMFValueStr));
                                npoiValues.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.AscUUTValueStr));
                                npoiValues.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.DescUUTValueStr));
                                npoiValues.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.HysterisisErrorStr));
                                npoiValues.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.AscReadingErrorStr));
                                npoiValues.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.DescReadingErrorStr));
                                // Column L shows whichever reading error has the larger magnitude,
                                // and a tie goes to the descending one; for example, ascending
                                // -0.3 and descending 0.2 give the ascending text, while 0.2 and
                                // -0.2 give the descending text.
                                npoiValues.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, j, FirstDataRow + i), Math.Abs(singleCycle.AscReadingError) > Math.Abs(singleCycle.DescReadingError) ? singleCycle.AscReadingErrorStr : singleCycle.DescReadingErrorStr));
                                // Column M applies the same larger-magnitude rule to the
                                // percentage reading errors.
                                npoiValues.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("M", OneCycleWidthInExcel, j, FirstDataRow + i), Math.Abs(singleCycle.AscReadingErrorPercent) > Math.Abs(singleCycle.DescReadingErrorPencent) ? singleCycle.AscReadingErrorPercentStr : singleCycle.DescReadingErrorPercentStr));

                                // A cycle passes only if both reading errors are within the base
                                // tolerance and the hysteresis error is within the hysteresis
                                // tolerance, with all bounds inclusive and tolerance signs
                                // ignored; with tolerance 0.5 and hysteresis tolerance 0.2,
                                // readings 0.4 and -0.5 with hysteresis 0.1 pass, but -0.51 fails.
                                bool result = Math.Abs(singleCycle.AscReadingError) <= Math.Abs(data.ToleranceOfBase) && Math.Abs(singleCycle.DescReadingError) <= Math.Abs(data.ToleranceOfBase) && Math.Abs(singleCycle.HysterisisError) <= Math.Abs(data.ToleranceOfHysteresis);
                                // Column N gets localized pass or fail text looked up by resource
                                // key.
                                npoiValues.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("N", OneCycleWidthInExcel, j, FirstDataRow + i), (result ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS"))));
                            }
                        }
                    }
                }
            }
            else
            {
                // With no as-found data, the list still holds one entry, an empty string at A1,
                // rather than being empty.
                npoiValues.Add(new NPOIValue(Data1SheetName, "A1", ""));
            }

            return npoiValues;
        }

        /// <summary>
        /// Exports the as-left test data to the Data2 sheet with the same cell layout as GetData1.
        /// </summary>
        public override IEnumerable<NPOIValue> GetData2()
        {
            List<NPOIValue> npoiValues = new List<NPOIValue>();

            // Unlike GetData1, nothing is added when as-left data is missing, so the list comes
            // back empty.
            Process_FLOW_DeltaPressureFlowmeters_TestData data = this.CalRecord.AsLeftData as Process_FLOW_DeltaPressureFlowmeters_TestData;
            if (data != null)
            {
                var sourceData = data.SourceProcessData;
                // Only the Data2 sheet is written here, which replaces no Data1 content.
                npoiValues.Add(new NPOIValue(Data2SheetName, "B," + (37 + 1).ToString(), data.ToleranceOfBaseStr));
                npoiValues.Add(new NPOIValue(Data2SheetName, "B," + (37 + 3).ToString(), data.MaxHysterisisErrorStr + DataUnit));
                npoiValues.Add(new NPOIValue(Data2SheetName, "B," + (37 + 5).ToString(), data.MaxReadingErrorStr + DataUnit));
                npoiValues.Add(new NPOIValue(Data2SheetName, "B," + (37 + 7).ToString(), "±" + data.ToleranceOfBase.ToString() + DataUnit));
                if (sourceData != null && sourceData.Count > 0)
                {
                    // Row numbering is the same as in GetData1, with set point i on row
                    // FirstDataRow + i.
                    for (int i = 0; i < sourceData.Count; i++)
                    {
                        FLOWDeltaPressureFlowmeters_SetPointData setPointData = sourceData[i];
                        npoiValues.Add(new NPOIValue(Data2SheetName, "A," + (FirstDataRow + i).ToString(), setPointData.SequenceNumber));
                        npoiValues.Add(new NPOIValue(Data2SheetName, "B," + (FirstDataRow + i).ToString(), setPointData.SetPoint));

                        if (setPointData.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < setPointData.SetPointDataList.Count; j++)
                            {
                                FLOWDeltaPressureFlowmeters_SingleCyclePointData singleCycle = setPointData.SetPointDataList[j];
                                npoiValues.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.AscRefValueStr));
                                npoiValues.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.DescRefValueStr));
                                npoiValues.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.AscRefEMFValueStr));
                                npoiValues.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.DescRefEMFValueStr));
                                npoiValues.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.AscUUTValueStr));
                                npoiValues.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.DescUUTValueStr));
                                npoiValues.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.HysterisisErrorStr));
                                npoiValues.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.AscReadingErrorStr));
                                npoiValues.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, j, FirstDataRow + i), singleCycle.DescReadingErrorStr));
                                npoiValues.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, j, FirstDataRow + i), Math.Abs(singleCycle.AscReadingError) > Math.Abs(singleCycle.DescReadingError) ? singleCycle.AscReadingErrorStr : singleCycle.DescReadingErrorStr));
                                npoiValues.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("M", OneCycleWidthInExcel, j, FirstDataRow + i), Math.Abs(singleCycle.AscReadingErrorPercent) > Math.Abs(singleCycle.DescReadingErrorPencent) ? singleCycle.AscReadingErrorPercentStr : singleCycle.DescReadingErrorPercentStr));

                                // This is the same inclusive pass check as in GetData1, applied to
                                // the as-left tolerances.
                                bool result = Math.Abs(singleCycle.AscReadingError) <= Math.Abs(data.ToleranceOfBase) && Math.Abs(singleCycle.DescReadingError) <= Math.Abs(data.ToleranceOfBase) && Math.Abs(singleCycle.HysterisisError) <= Math.Abs(data.ToleranceOfHysteresis);
                                npoiValues.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("N", OneCycleWidthInExcel, j, FirstDataRow + i), (result ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS"))));
                            }
                        }
                    }
                }
            }

            return npoiValues;
        }

        /// <summary>
        /// Adds the input range text, built the same way as on the info sheet, to the base cover
        /// entries.
        /// </summary>
        protected override List<NPOIValue> GetCoverInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> npoiValues = base.GetCoverInfo_UUTInfo_UUTIndexInfo();
            FLOWDeltaPressureFlowmetersGaugeInfo info = base.CalRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
            // When UUTInfo is another type, only the base entries are returned.
            if (info != null)
                npoiValues.Add(new NPOIValue(this.CoverInfoSheetName, 5, 3, "(" + info.InputDownValue.ToString() + "~" + info.InputUpValue.ToString() + ")" + info.InputSeletedItem.Name));

            return npoiValues;
        }

        /// <summary>
        /// Picks as-left or as-found data through GetTestData and appends three cover result items
        /// to the base list.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> npoiValues = base.GetCoverResultInfo(isAsLeft);
            Process_FLOW_DeltaPressureFlowmeters_TestData data = this.GetTestData(isAsLeft) as Process_FLOW_DeltaPressureFlowmeters_TestData;
            // With no matching data of this type, only the base result entries are returned.
            if (data != null)
            {
                // Indicator error and hysteresis use the record's maximum values and tolerance
                // uses the ±base tolerance, each with DataUnit appended; the last argument is null
                // for all three.
                npoiValues.AddRange(this.GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, data.MaxReadingErrorStr + DataUnit, isAsLeft, null));
                npoiValues.AddRange(this.GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, data.MaxHysterisisErrorStr + DataUnit, isAsLeft, null));
                npoiValues.AddRange(this.GetCoverParamResult(CoverResultItem.TOLERANCE, "±" + data.ToleranceOfBase.ToString() + DataUnit, isAsLeft, null));
            }

            return npoiValues;
        }

        #endregion
    }
}
