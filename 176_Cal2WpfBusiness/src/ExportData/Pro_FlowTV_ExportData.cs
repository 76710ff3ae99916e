/*
 * Turns a flow-meter calibration record into a list of NPOIValue cell assignments for a
 * certificate workbook, each addressed by sheet name and cell location. The list covers instrument
 * ranges, one data table each for the as-found and as-left test data, and cover-page summary rows.
 * GetUUTInfo_IndexInfoWithChanged stores the output unit in the static DataUnit. GetData1,
 * GetData2 and GetCoverResultInfo append that unit to their error and tolerance texts, so it must
 * run before them; otherwise they use an empty or leftover unit. Data rows start at FirstDataRow,
 * one row per setpoint, and each measurement cycle gets its own block of columns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Overrides the base export hooks for this record type. The layout values and the unit are
    /// static, so every instance shares them, and the last unit written applies to all later
    /// exports.
    /// </summary>
    public class Pro_FlowTV_ExportData : ProcessExportDataBase, ITelveria
    {
        /// <summary>
        /// 一个循环的步长
        /// </summary>
        static public int OneCycleWidthInExcel = 13;

        /// <summary>
        /// Sheet row for the first setpoint; setpoint i lands on row FirstDataRow + i, so the third
        /// setpoint (i = 2) goes to row 8.
        /// </summary>
        static public int FirstDataRow = 6;

        /// <summary>
        /// Empty until GetUUTInfo_IndexInfoWithChanged sets it. Because it is static, an export
        /// that skips that call reuses the unit from the previous record.
        /// </summary>
        static public string DataUnit = string.Empty;
        
        /// <summary>
        /// 步长信息excel编号
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<NPOIValue> GetUUTInfo_IndexInfoWithChanged()
        {
            var list = new List<NPOIValue>();

            var info = CalRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo;

            // Must come before any data or cover method reads DataUnit, because their error texts
            // append it.
            DataUnit = info.OutputSeletedItem.DisplayName;

            //D,12 量程D,14 上限D,16 下限D,18 分辨力D,20 范围和分辨力
            list.Add(new NPOIValue(InfoSheetName, "D,12", info.InputSeletedItem.Display));
            // Cell addresses here are "column,row" strings, so "D,14" is column D, row 14. Upper
            // and lower input limits are written as their raw values.
            list.Add(new NPOIValue(InfoSheetName, "D,14", info.InputUpValue));
            list.Add(new NPOIValue(InfoSheetName, "D,16", info.InputDownValue));
            // D,18 gets the same input item Display text as D,12.
            list.Add(new NPOIValue(InfoSheetName, "D,18", info.InputSeletedItem.Display));
            // Builds the range text from the lower and upper limits. For example, 0 and 100 give
            // "(0~100)" followed by the input Display text.
            list.Add(new NPOIValue(InfoSheetName, "D,20", "(" + info.InputDownValue.ToString() + "~" + info.InputUpValue.ToString() + ")" + info.InputSeletedItem.Display));

            // D,36 量程 D,38 上限 D,40 下限 D,42 精度等级 D,44 范围和准确度等级
            list.Add(new NPOIValue(InfoSheetName, "D,36", info.OutputSeletedItem.DisplayName));
            list.Add(new NPOIValue(InfoSheetName, "D,38", info.OutputUpValue));
            list.Add(new NPOIValue(InfoSheetName, "D,40", info.OutputDownValue));
            // D,42 takes the output item's Name, while D,36 takes its DisplayName, which is also
            // the value stored in DataUnit.
            list.Add(new NPOIValue(InfoSheetName, "D,42", info.OutputSeletedItem.Name));
            // Same pattern as the input range, but suffixed with the output Name. For example,
            // limits 4 and 20 give "(4~20)" plus Name.
            list.Add(new NPOIValue(InfoSheetName, "D,44", "(" + info.OutputDownValue.ToString() + "~" + info.OutputUpValue.ToString() + ")" + info.OutputSeletedItem.Name));

            return list;
        }
        
        public override IEnumerable<NPOIValue> GetData1()
        {
            var list = new List<NPOIValue>();

            // As-found data. If the record holds another test data type, the cast yields null and
            // the else branch runs.
            var testData = CalRecord.AsFoundData as Process_FLOW_TachometersVortexMeters_TestData;

            if (testData != null)
            {
                var source = testData.SourceProcessData;
                //B,38->B,44
                list.Add(new NPOIValue(Data1SheetName, "B," + 38.ToString(), testData.ToleranceOfBaseStr));
                // Maximum hysteresis and reading errors are written as preformatted strings with
                // the current DataUnit appended.
                list.Add(new NPOIValue(Data1SheetName, "B," + 40.ToString(), testData.MaxHysterisisErrorStr + DataUnit));
                list.Add(new NPOIValue(Data1SheetName, "B," + 42.ToString(), testData.MaxReadingErrorStr + DataUnit));
                // Written as "±" plus the raw base tolerance and the unit; B,38 gets the
                // preformatted tolerance string without a unit.
                list.Add(new NPOIValue(Data1SheetName, "B," + 44.ToString(), "±" + testData.ToleranceOfBase.ToString() + DataUnit));

                // The same four summary cells on the Data2 sheet are also written by GetData2 from
                // the as-left data. Which value remains depends on the order in which the two
                // lists are applied.
                list.Add(new NPOIValue(Data2SheetName, "B," + 38.ToString(), testData.ToleranceOfBaseStr));
                list.Add(new NPOIValue(Data2SheetName, "B," + 40.ToString(), testData.MaxHysterisisErrorStr + DataUnit));
                list.Add(new NPOIValue(Data2SheetName, "B," + 42.ToString(), testData.MaxReadingErrorStr + DataUnit));
                list.Add(new NPOIValue(Data2SheetName, "B," + 44.ToString(), "±" + testData.ToleranceOfBase.ToString() + DataUnit));

                // With no setpoints, only the summary cells are produced.
                if (source != null && source.Count > 0)
                {
                    for (int i = 0; i < source.Count; i++)
                    {
                        var spdata = source[i];
                        // Column A holds the sequence number and column B the setpoint, both on
                        // row FirstDataRow + i.
                        list.Add(new NPOIValue(Data1SheetName, "A," + (FirstDataRow + i).ToString(), spdata.SequenceNumber));
                        list.Add(new NPOIValue(Data1SheetName, "B," + (FirstDataRow + i).ToString(), spdata.SetPoint));

                        if (spdata.SetPointDataList.Count > 0)
                        {
                            // Each entry p is one cycle at this setpoint. The helper receives the
                            // base column letter, OneCycleWidthInExcel and p to place that cycle's
                            // C–N cells, all on the setpoint's row.
                            for (int p = 0; p < spdata.SetPointDataList.Count; p++)
                            {
                                // Column L takes whichever of the ascending or descending reading
                                // errors has the larger magnitude; on a tie it takes the
                                // descending one. For example, ascending −0.3 and descending 0.2
                                // give the ascending string. Column M picks between the percent
                                // values the same way.
                                var pdata = spdata.SetPointDataList[p];
                                // 参考值上
                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.AscRefValueStr));
                                // 参考值下
                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.DescRefValueStr));
                                // 参考电势上
                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.AscRefEMFValueStr));
                                // 参考电势下
                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.DescRefEMFValueStr));
                                // 测量值上
                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.AscUUTValueStr));
                                // 测量值下
                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.DescUUTValueStr));
                                // 回程误差
                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.HysterisisErrorStr));
                                // 示值误差上
                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.AscReadingErrorStr));
                                // 示值误差下
                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.DescReadingErrorStr));
                                // 示值误差
                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, p, (FirstDataRow + i)), Math.Abs(pdata.AscReadingError) > Math.Abs(pdata.DescReadingError) ? pdata.AscReadingErrorStr : pdata.DescReadingErrorStr));
                                // 示值误差百分比
                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("M", OneCycleWidthInExcel, p, (FirstDataRow + i)), Math.Abs(pdata.AscReadingErrorPercent) > Math.Abs(pdata.DescReadingErrorPencent) ? pdata.AscReadingErrorPercentStr : pdata.DescReadingErrorPercentStr));

                                // 是否通过

                                bool result = Math.Abs(pdata.AscReadingError) <= Math.Abs(testData.ToleranceOfBase)
                                    && Math.Abs(pdata.DescReadingError) <= Math.Abs(testData.ToleranceOfBase)
                                    && Math.Abs(pdata.HysterisisError) <= Math.Abs(testData.ToleranceOfHysteresis);
                                // A cycle passes only if both reading errors are within the base
                                // tolerance and the hysteresis error is within the hysteresis
                                // tolerance. Taking Math.Abs of each tolerance makes its sign
                                // irrelevant, and values equal to the limit pass. For example,
                                // with base 0.5 and hysteresis 0.25, errors 0.5 and −0.4 with
                                // hysteresis 0.2 pass. The result text comes from the localized
                                // pass or fail string.
                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("N", OneCycleWidthInExcel, p, (FirstDataRow + i)), result ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                            }
                        }
                    }
                }
            }
            else
            {
                // With no usable as-found data, one empty value is written to "A1", a different
                // address form from the "column,row" strings used elsewhere, so the returned list
                // is not empty.
                list.Add(new NPOIValue(Data1SheetName, "A1", ""));
            }

            return list;
        }

        public override IEnumerable<NPOIValue> GetData2()
        {
            var list = new List<NPOIValue>();

            // As-left data, written only to the Data2 sheet with the same layout, column choices
            // and pass rule as GetData1.
            var testData = CalRecord.AsLeftData as Process_FLOW_TachometersVortexMeters_TestData;

            if (testData != null)
            {
                var source = testData.SourceProcessData;
                //B,38->B,44
                list.Add(new NPOIValue(Data2SheetName, "B," + 38.ToString(), testData.ToleranceOfBaseStr));
                list.Add(new NPOIValue(Data2SheetName, "B," + 40.ToString(), testData.MaxHysterisisErrorStr + DataUnit));
                list.Add(new NPOIValue(Data2SheetName, "B," + 42.ToString(), testData.MaxReadingErrorStr + DataUnit));
                list.Add(new NPOIValue(Data2SheetName, "B," + 44.ToString(), "±" + testData.ToleranceOfBase.ToString() + DataUnit));


                // A missing or empty setpoint list leaves only the four summary cells.
                if (source != null && source.Count > 0)
                {
                    for (int i = 0; i < source.Count; i++)
                    {
                        var spdata = source[i];
                        // Rows again start at FirstDataRow, so both tables line up row for row.
                        list.Add(new NPOIValue(Data2SheetName, "A," + (FirstDataRow + i).ToString(), spdata.SequenceNumber));
                        list.Add(new NPOIValue(Data2SheetName, "B," + (FirstDataRow + i).ToString(), spdata.SetPoint));

                        if (spdata.SetPointDataList.Count > 0)
                        {
                            for (int p = 0; p < spdata.SetPointDataList.Count; p++)
                            {
                                // Cycle p is placed through the same helper and width as in
                                // GetData1.
                                var pdata = spdata.SetPointDataList[p];
                                // 参考值上
                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.AscRefValueStr));
                                // 参考值下
                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.DescRefValueStr));
                                // 参考电势上
                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.AscRefEMFValueStr));
                                // 参考电势下
                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.DescRefEMFValueStr));
                                // 测量值上
                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.AscUUTValueStr));
                                // 测量值下
                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.DescUUTValueStr));
                                // 回程误差
                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.HysterisisErrorStr));
                                // 示值误差上
                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.AscReadingErrorStr));
                                // 示值误差下
                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, p, (FirstDataRow + i)), pdata.DescReadingErrorStr));
                                // 示值误差
                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, p, (FirstDataRow + i)), Math.Abs(pdata.AscReadingError) > Math.Abs(pdata.DescReadingError) ? pdata.AscReadingErrorStr : pdata.DescReadingErrorStr));

                                // 示值误差百分比
                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("M", OneCycleWidthInExcel, p, (FirstDataRow + i)), Math.Abs(pdata.AscReadingErrorPercent) > Math.Abs(pdata.DescReadingErrorPencent) ? pdata.AscReadingErrorPercentStr : pdata.DescReadingErrorPercentStr));

                                // 是否通过

                                bool result = Math.Abs(pdata.AscReadingError) <= Math.Abs(testData.ToleranceOfBase)
                                    && Math.Abs(pdata.DescReadingError) <= Math.Abs(testData.ToleranceOfBase)
                                    && Math.Abs(pdata.HysterisisError) <= Math.Abs(testData.ToleranceOfHysteresis);
                                // Pass or fail uses the as-left data's own tolerances.
                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("N", OneCycleWidthInExcel, p, (FirstDataRow + i)), result ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                            }
                        }
                    }
                }
            }
            // Unlike GetData1, a failed cast returns an empty list here, with no placeholder cell.
            return list;
        }
        #region 封面
        /// <summary>
        /// 创建被校器具信息 封面
        /// </summary>
        /// <returns></returns>
         protected override List<NPOIValue> GetCoverInfo_UUTInfo_UUTIndexInfo()
        {
            // Extends the base cover entries instead of replacing them.
            var list = base.GetCoverInfo_UUTInfo_UUTIndexInfo();
            var info = CalRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo;
            // Uses the row/column overload (row 5, column 3) and writes the same input range text
            // as D,20. It is skipped when the record's UUT info is another type.
            if (info != null) list.Add(new NPOIValue(CoverInfoSheetName, 5, 3, "(" + info.InputDownValue.ToString() + "~" + info.InputUpValue.ToString() + ")" + info.InputSeletedItem.Display));
             return list;
        }

         protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
         {
             var list = base.GetCoverResultInfo(isAsLeft);
             // GetTestData(isAsLeft) supplies the as-found or as-left data, so one method serves
             // both cover result sections.
             var dt = GetTestData(isAsLeft) as Process_FLOW_TachometersVortexMeters_TestData;
             if (dt != null)
             {
                 // Each result row pairs a CoverResultItem key with a text that ends in the
                 // current DataUnit; the last argument is passed as null.
                 list.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR,  dt.MaxReadingErrorStr + DataUnit,
                     isAsLeft, null));
                 list.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, dt.MaxHysterisisErrorStr+ DataUnit,
                     isAsLeft, null));
                // Tolerance is shown as "±" plus the raw base tolerance and the unit, matching
                // cell B,44 on the data sheets.
                list.AddRange(GetCoverParamResult(CoverResultItem.TOLERANCE, "±" + dt.ToleranceOfBase.ToString() + DataUnit,
                     isAsLeft, null));
             }
             // If the test data cast fails, only the base entries are returned.
             return list;
         }
        #endregion
    }
}
