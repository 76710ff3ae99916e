/*
 * Builds the cell writes (NPOIValue entries naming a sheet and a cell) that fill a loop-indicator
 * calibration certificate template: the info sheet, the two data sheets and the cover.
 * GetUUTInfo_IndexInfoWithChanged reads the unit under test and stores its output unit text in the
 * static DataUnit. GetData1, GetData2 and GetCoverResultInfo append DataUnit to every error and
 * tolerance value, so it must run first or the unit is blank or left over from an earlier export.
 * GetData1 writes as-found results to Data1 and also fills the Data2 summary cells, which GetData2
 * fills again with as-left results.
 */
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;

namespace Cal2.Wpf.Business.ExportData
{
    public class Pro_LoopIndicator_ExportData : ProcessExportDataBase, ITelveria
    {
        /// <summary>
        /// Width handed to GetTemplateLocationStr together with the reading index j, so that each
        /// reading of one set point gets its own block of columns C to L on the same row.
        /// </summary>
        public static int OneCycleWidthInExcel = 11;
        /// <summary>
        /// Set point i of SourceProcessData goes to sheet row FirstDataRow + i; for example the
        /// third point (i = 2) lands on row 8, giving addresses such as "A,8".
        /// </summary>
        public static int FirstDataRow = 6;
        /// <summary>
        /// Static, so the value is shared by every instance and outlives one export. It is only set
        /// in GetUUTInfo_IndexInfoWithChanged.
        /// </summary>
        public static string DataUnit = string.Empty;
        /// <summary>
        /// 获取证书upper数据
        /// </summary>
        public override IEnumerable<NPOIValue> GetUUTInfo_IndexInfoWithChanged()
        {
            List<NPOIValue> result = new System.Collections.Generic.List<NPOIValue>();
            // The cast result is used without a null check, so this method needs the record's
            // UUTInfo to be a LOOPIndicatorsGaugeInfo.
            LOOPIndicatorsGaugeInfo uut = CalRecord.UUTInfo as LOOPIndicatorsGaugeInfo;

            // Stored before any data method runs so that their error strings carry the output
            // unit.
            DataUnit = uut.OutputUnit.Display;

            // Addresses are "column,row" strings. The input block uses rows 12 to 20 and the
            // output block rows 36 to 44, in steps of two.
            result.Add(new NPOIValue(InfoSheetName, "D,12", uut.InputSeletedItem.DisplayName));
            result.Add(new NPOIValue(InfoSheetName, "D,14", uut.InputUpValue));
            result.Add(new NPOIValue(InfoSheetName, "D,16", uut.InputDownValue));
            result.Add(new NPOIValue(InfoSheetName, "D,18", uut.InputUnitStr));
            result.Add(new NPOIValue(InfoSheetName, "D,20", uut.InputRangeStr));

            result.Add(new NPOIValue(InfoSheetName, "D,36", uut.OutputUnit.Display));
            result.Add(new NPOIValue(InfoSheetName, "D,38", uut.OutputUpValue));
            result.Add(new NPOIValue(InfoSheetName, "D,40", uut.OutputDownValue));
            result.Add(new NPOIValue(InfoSheetName, "D,42", uut.OutputUnitStr));
            result.Add(new NPOIValue(InfoSheetName, "D,44", uut.OutputRangeStr));
            return result;
        }


        /// <summary>
        /// 获取证书Data数据
        /// </summary>
        public override IEnumerable<NPOIValue> GetData1()
        {
            List<NPOIValue> result = new System.Collections.Generic.List<NPOIValue>();
            // The 'as' cast yields null when there is no as-found data or it is another test-data
            // type, which sends control to the else branch.
            Process_LOOP_Indicators_TestData asFoundData = CalRecord.AsFoundData as Process_LOOP_Indicators_TestData;
            if (asFoundData != null)
            {
                var valueList = asFoundData.SourceProcessData;
                // Summary block in column B, even rows 38 to 48. The tolerance cell is built as
                // "±" + value + unit; for example ToleranceOfBase 0.5 with unit "mA" gives
                // "±0.5mA".
                result.Add(new NPOIValue(Data1SheetName, "B," + 38, asFoundData.ToleranceOfBaseStr));
                result.Add(new NPOIValue(Data1SheetName, "B," + 40, asFoundData.MaxHysterisisErrorStr + DataUnit));
                result.Add(new NPOIValue(Data1SheetName, "B," + 42, asFoundData.MaxReadingErrorStr + DataUnit));
                result.Add(new NPOIValue(Data1SheetName, "B," + 44, "±" + asFoundData.ToleranceOfBase.ToString() + DataUnit));
                result.Add(new NPOIValue(Data1SheetName, "B," + 46, asFoundData.ZeroErrorStr + DataUnit));
                result.Add(new NPOIValue(Data1SheetName, "B," + 48, asFoundData.FullErrorStr + DataUnit));

                // The same as-found summary is also written to the Data2 cells B38 to B48 that
                // GetData2 writes for as-left data.
                result.Add(new NPOIValue(Data2SheetName, "B," + 38, asFoundData.ToleranceOfBaseStr));
                result.Add(new NPOIValue(Data2SheetName, "B," + 40, asFoundData.MaxHysterisisErrorStr + DataUnit));
                result.Add(new NPOIValue(Data2SheetName, "B," + 42, asFoundData.MaxReadingErrorStr + DataUnit));
                result.Add(new NPOIValue(Data2SheetName, "B," + 44, "±" + asFoundData.ToleranceOfBase.ToString() + DataUnit));
                result.Add(new NPOIValue(Data2SheetName, "B," + 46, asFoundData.ZeroErrorStr + DataUnit));
                result.Add(new NPOIValue(Data2SheetName, "B," + 48, asFoundData.FullErrorStr + DataUnit));
                // With a null or empty point list, only the summary block is exported.
                if (valueList != null && valueList.Count > 0)
                {
                    for (int i = 0; i < valueList.Count; i++)
                    {
                        var model = valueList[i];
                        // Column A gets the sequence number and column B the set point, both on
                        // the row for this point.
                        result.Add(new NPOIValue(Data1SheetName, "A," + (FirstDataRow + i).ToString(), model.SequenceNumber));
                        result.Add(new NPOIValue(Data1SheetName, "B," + (FirstDataRow + i).ToString(), model.SetPoint));

                        if (model.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < model.SetPointDataList.Count; j++)
                            {
                                var model2 = model.SetPointDataList[j];
                                // An empty ascending error string counts as "not yet calculated".
                                // AssignmentData then Calculate re-run over the whole test data,
                                // in that order, before this reading's strings are read. The check
                                // repeats for every reading.
                                if (string.IsNullOrEmpty(model2.AscReadingErrorStr))
                                {
                                    asFoundData.AssignmentData();
                                    asFoundData.Calculate();
                                }
                                result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, j, FirstDataRow + i), model2.AscRefValueStr));//C2
                                result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, j, FirstDataRow + i), model2.DescRefValueStr));//C2
                                result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, j, FirstDataRow + i), model2.AscUUTValueStr));//C2
                                result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, j, FirstDataRow + i), model2.DescUUTValueStr));//C2
                                result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, j, FirstDataRow + i), model2.HysterisisErrorStr));//C2
                                result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, j, FirstDataRow + i), model2.AscReadingErrorStr));//C2
                                result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, j, FirstDataRow + i), model2.DescReadingErrorStr));//C3
                                // Column J shows whichever reading error has the larger magnitude,
                                // and a tie picks the descending one. For example, ascending -0.3
                                // and descending 0.2 gives the ascending string.
                                result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, j, FirstDataRow + i), Math.Abs(model2.AscReadingError) > Math.Abs(model2.DescReadingError) ? model2.AscReadingErrorStr : model2.DescReadingErrorStr));//C3
                                // Column K uses the same larger-magnitude choice for the percent
                                // errors.
                                result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, j, FirstDataRow + i), Math.Abs(model2.AscReadingErrorPercent) > Math.Abs(model2.DescReadingErrorPencent) ? model2.AscReadingErrorPercentStr : model2.DescReadingErrorPercentStr));//C3

                                // A point passes only if the ascending error, the descending error
                                // and the hysteresis are each within |ToleranceOfBase|, inclusive.
                                // With a tolerance of 0.5, an error of exactly 0.5 passes and a
                                // hysteresis of 0.51 fails.
                                bool pointPassed = Math.Abs(model2.AscReadingError) <= Math.Abs(asFoundData.ToleranceOfBase) && Math.Abs(model2.DescReadingError) <= Math.Abs(asFoundData.ToleranceOfBase) && Math.Abs(model2.HysterisisError) <= Math.Abs(asFoundData.ToleranceOfBase);
                                // Column L gets the localized pass or fail text.
                                result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, j, FirstDataRow + i), pointPassed ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                            }
                        }
                    }
                }
            }
            else
            {
                // Without as-found data, a single empty write to A1 of Data1 is returned instead
                // of an empty list.
                result.Add(new NPOIValue(Data1SheetName, "A1", ""));
            }
            return result;
        }

        /// <summary>
        /// Mirrors GetData1 for as-left data, but writes only to Data2. When there is no as-left
        /// data it returns an empty list rather than a placeholder cell.
        /// </summary>
        public override IEnumerable<NPOIValue> GetData2()
        {
            List<NPOIValue> result = new System.Collections.Generic.List<NPOIValue>();
            Process_LOOP_Indicators_TestData asLeftData = CalRecord.AsLeftData as Process_LOOP_Indicators_TestData;

            if (asLeftData != null)
            {
                var valueList = asLeftData.SourceProcessData;

                // Writes to the same Data2 summary cells that GetData1 also fills with as-found
                // values.
                result.Add(new NPOIValue(Data2SheetName, "B," + 38, asLeftData.ToleranceOfBaseStr));
                result.Add(new NPOIValue(Data2SheetName, "B," + 40, asLeftData.MaxHysterisisErrorStr + DataUnit));
                result.Add(new NPOIValue(Data2SheetName, "B," + 42, asLeftData.MaxReadingErrorStr + DataUnit));
                result.Add(new NPOIValue(Data2SheetName, "B," + 44, "±" + asLeftData.ToleranceOfBase.ToString() + DataUnit));
                result.Add(new NPOIValue(Data2SheetName, "B," + 46, asLeftData.ZeroErrorStr + DataUnit));
                result.Add(new NPOIValue(Data2SheetName, "B," + 48, asLeftData.FullErrorStr + DataUnit));
                if (valueList != null && valueList.Count > 0)
                {
                    for (int i = 0; i < valueList.Count; i++)
                    {
                        var model = valueList[i];
                        result.Add(new NPOIValue(Data2SheetName, "A," + (FirstDataRow + i).ToString(), model.SequenceNumber));
                        result.Add(new NPOIValue(Data2SheetName, "B," + (FirstDataRow + i).ToString(), model.SetPoint));
                        if (model.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < model.SetPointDataList.Count; j++)
                            {
                                var model2 = model.SetPointDataList[j];
                                // Same lazy recalculation as in GetData1, run on the as-left data.
                                if (string.IsNullOrEmpty(model2.AscReadingErrorStr))
                                {
                                    asLeftData.AssignmentData();
                                    asLeftData.Calculate();
                                }
                                result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, j, FirstDataRow + i), model2.AscRefValueStr));//C2
                                result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, j, FirstDataRow + i), model2.DescRefValueStr));//C2
                                result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, j, FirstDataRow + i), model2.AscUUTValueStr));//C2
                                result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, j, FirstDataRow + i), model2.DescUUTValueStr));//C2
                                result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, j, FirstDataRow + i), model2.HysterisisErrorStr));//C2
                                result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, j, FirstDataRow + i), model2.AscReadingErrorStr));//C2
                                result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, j, FirstDataRow + i), model2.DescReadingErrorStr));//C3
                                result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, j, FirstDataRow + i), Math.Abs(model2.AscReadingError) > Math.Abs(model2.DescReadingError) ? model2.AscReadingErrorStr : model2.DescReadingErrorStr));//C3
                                result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, j, FirstDataRow + i), Math.Abs(model2.AscReadingErrorPercent) > Math.Abs(model2.DescReadingErrorPencent) ? model2.AscReadingErrorPercentStr : model2.DescReadingErrorPercentStr));//C3

                                // Same pass rule as for as-found data, checked against the as-left
                                // tolerance.
                                bool pointPassed = Math.Abs(model2.AscReadingError) <= Math.Abs(asLeftData.ToleranceOfBase) && Math.Abs(model2.DescReadingError) <= Math.Abs(asLeftData.ToleranceOfBase) && Math.Abs(model2.HysterisisError) <= Math.Abs(asLeftData.ToleranceOfBase);
                                result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, j, FirstDataRow + i), pointPassed ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));

                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获取封面数据 UUT基本信息UUT索引信息
        /// </summary>
        protected override List<NPOIValue> GetCoverInfo_UUTInfo_UUTIndexInfo()
        {
            // Keeps the base cover entries and adds the output range at row 5, column 3, using the
            // numeric-address constructor. When the UUT is not a loop indicator, the base list is
            // returned unchanged.
            var result = base.GetCoverInfo_UUTInfo_UUTIndexInfo();
            LOOPIndicatorsGaugeInfo uut = CalRecord.UUTInfo as LOOPIndicatorsGaugeInfo;
            if (uut != null)
                result.Add(new NPOIValue(CoverInfoSheetName, 5, 3, uut.OutputRangeStr));
            return result;
        }

        /// <summary>
        /// isAsLeft picks which test data GetTestData returns. When it is not a loop-indicator
        /// type, only the base cover results are returned.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> list = base.GetCoverResultInfo(isAsLeft);
            Process_LOOP_Indicators_TestData testData = GetTestData(isAsLeft) as Process_LOOP_Indicators_TestData;
            if (testData != null)
            {
                // Appends the cover entries for indicator error, hysteresis error and tolerance,
                // each suffixed with the static DataUnit, with the tolerance prefixed by "±".
                list.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, testData.MaxReadingErrorStr + DataUnit, isAsLeft, null));
                list.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, testData.MaxHysterisisErrorStr + DataUnit, isAsLeft, null));
                list.AddRange(GetCoverParamResult(CoverResultItem.TOLERANCE, "±" + testData.ToleranceOfBase.ToString() + DataUnit, isAsLeft, null));
            }
            return list;
        }
    }
}
