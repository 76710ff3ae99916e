/*
 * Turns one calibration record into lists of NPOIValue entries, each naming a sheet, a cell and a
 * value, which fill a spreadsheet certificate template. Device range and unit come from
 * CalRecord.UUTInfo, the per-set-point tables come from AsFoundData (GetData1) and AsLeftData
 * (GetData2), and the cover entries extend the base class lists. The static DataUnit is set only
 * in GetUUTInfo_IndexInfoWithChanged and is appended to the error strings in the other methods. If
 * those methods run first, they append an empty string, or the unit left by an earlier export,
 * since the field is static and shared.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Process;

using Cal2.DomainModel.Calibration.UUTInfo.Process;


namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 信号隔离器的模板导出
    /// </summary>
    public class Pro_LoopConvertor_ExportData : ProcessExportDataBase, ITelveria
    {
        /// <summary>
        /// Passed with the cycle index j and a base column letter to
        /// ExportCellCRToNumHelper.GetTemplateLocationStr for every per-cycle cell. The base
        /// letters used for one set point run from C to L.
        /// </summary>
        public static int OneCycleWidthInExcel = 11;
        /// <summary>
        /// Set point i is written to row FirstDataRow + i, so the third set point (i = 2) lands on
        /// row 8. Rows 6 to 37 lie above the summary cells that start at B38.
        /// </summary>
        public static int FirstDataRow = 6;
        /// <summary>
        /// Static and mutable: one value is shared by every instance and keeps the last unit set
        /// until the next UUT info export overwrites it.
        /// </summary>
        public static string DataUnit = string.Empty;

        /// <summary>
        /// get uutinformation 
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<NPOIValue> GetUUTInfo_IndexInfoWithChanged()
        {
            List<NPOIValue> tmpRet = new List<NPOIValue>();
            // The 'as' cast gives null for any other UUT info type, and the next line then throws
            // NullReferenceException; the cover method further down checks for null instead.
            LOOPSignalIsolatorConvertersGaugeInfo uutInfo = CalRecord.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;
            // Uses the item's Name, not its DisplayName, so the error cells carry the same unit
            // text as D18 and the range string.
            DataUnit = uutInfo.OutputSeletedItem.Name;

            #region data1
            //单位
            tmpRet.Add(new NPOIValue(InfoSheetName, "D,12", uutInfo.OutputSeletedItem.DisplayName));
            //数据输出数据范围
            tmpRet.Add(new NPOIValue(InfoSheetName, "D,14", uutInfo.OutputUpValue));
            // Cell addresses here are "column,row" strings: the upper limit goes to D14 and the
            // lower limit to D16.
            tmpRet.Add(new NPOIValue(InfoSheetName, "D,16", uutInfo.OutputDownValue));
            tmpRet.Add(new NPOIValue(InfoSheetName, "D,18", uutInfo.OutputSeletedItem.Name));

            // Range text is lower~upper in parentheses followed by the unit name; with 4, 20 and
            // "mA" it becomes "(4~20)mA".
            tmpRet.Add(new NPOIValue(InfoSheetName, "D,20", "(" + uutInfo.OutputDownValue.ToString() + "~" + uutInfo.OutputUpValue.ToString() + ")" + uutInfo.OutputSeletedItem.Name));
            #endregion
            #region data2
            //单位
            tmpRet.Add(new NPOIValue(InfoSheetName, "D,36", uutInfo.OutputSeletedItem.DisplayName));
            //数据输出数据范围
            tmpRet.Add(new NPOIValue(InfoSheetName, "D,38", uutInfo.OutputUpValue));
            // The second block repeats the first block's five values exactly 24 rows lower (D36 to
            // D44).
            tmpRet.Add(new NPOIValue(InfoSheetName, "D,40", uutInfo.OutputDownValue));
            tmpRet.Add(new NPOIValue(InfoSheetName, "D,42", uutInfo.OutputSeletedItem.Name));

            tmpRet.Add(new NPOIValue(InfoSheetName, "D,44", "(" + uutInfo.OutputDownValue.ToString() + "~" + uutInfo.OutputUpValue.ToString() + ")" + uutInfo.OutputSeletedItem.Name));
            #endregion

            return tmpRet;
        }

        public override IEnumerable<NPOIValue> GetData1()
        {
            List<NPOIValue> tmpRet = new List<NPOIValue>();
            // Reads the as-found results; a different test data type yields null and falls through
            // to the placeholder branch.
            Process_LOOP_SignalIsolatorConverters_TestData data1 = CalRecord.AsFoundData as Process_LOOP_SignalIsolatorConverters_TestData;
            if (data1 != null)
            {
                ObservableCollection<LOOPSignalIsolatorConverters_SetPointData> processDataSource = data1.SourceProcessData;

                //误差信息头部
                tmpRet.Add(new NPOIValue(Data1SheetName, "B," + (38).ToString(), data1.ToleranceOfBaseStr));
                // Summary strings get DataUnit appended, but B38 (ToleranceOfBaseStr) does not.
                tmpRet.Add(new NPOIValue(Data1SheetName, "B," + (40).ToString(), data1.MaxHysterisisErrorStr + DataUnit));
                tmpRet.Add(new NPOIValue(Data1SheetName, "B," + (42).ToString(), data1.MaxReadingErrorStr + DataUnit));
                // Tolerance cell is built from the numeric ToleranceOfBase rather than its string
                // form, e.g. 0.1 with unit "mA" gives "±0.1mA".
                tmpRet.Add(new NPOIValue(Data1SheetName, "B," + (44).ToString(), "±" + data1.ToleranceOfBase.ToString() + DataUnit));
                tmpRet.Add(new NPOIValue(Data1SheetName, "B," + (46).ToString(), data1.ZeroErrorStr + DataUnit));
                tmpRet.Add(new NPOIValue(Data1SheetName, "B," + (48).ToString(), data1.FullErrorStr + DataUnit));


                // The same as-found summary also goes to the Data2 sheet at B38 to B48. GetData2
                // writes these same cells from as-left data, so the value left in the sheet
                // depends on which list the caller applies last.
                tmpRet.Add(new NPOIValue(Data2SheetName, "B," + (38).ToString(), data1.ToleranceOfBaseStr));
                tmpRet.Add(new NPOIValue(Data2SheetName, "B," + (40).ToString(), data1.MaxHysterisisErrorStr + DataUnit));
                tmpRet.Add(new NPOIValue(Data2SheetName, "B," + (42).ToString(), data1.MaxReadingErrorStr + DataUnit));
                tmpRet.Add(new NPOIValue(Data2SheetName, "B," + (44).ToString(), "±" + data1.ToleranceOfBase.ToString() + DataUnit));
                tmpRet.Add(new NPOIValue(Data2SheetName, "B," + (46).ToString(), data1.ZeroErrorStr + DataUnit));
                tmpRet.Add(new NPOIValue(Data2SheetName, "B," + (48).ToString(), data1.FullErrorStr + DataUnit));
                // Without set points only the summary cells are produced.
                if (processDataSource != null && processDataSource.Count > 0)
                {
                    for (int i = 0; i < processDataSource.Count; i++)
                    {
                        //这里只取了基本数据
                        LOOPSignalIsolatorConverters_SetPointData item = processDataSource[i];
                        // Column A holds the sequence number and column B holds the set point,
                        // both on this set point's row.
                        tmpRet.Add(new NPOIValue(Data1SheetName, "A," + (FirstDataRow + i).ToString(), item.SequenceNumber));//序号
                        tmpRet.Add(new NPOIValue(Data1SheetName, "B," + (FirstDataRow + i).ToString(), item.SetPoint));/*设定点*/

                        if (item.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < item.SetPointDataList.Count; j++)
                            {
                                // Each entry is one cycle at this set point. Its cells share the
                                // set point's row and are placed by base column and cycle index j.
                                LOOPSignalIsolatorConverters_SingleCyclePointData point = item.SetPointDataList[j];
                                /*上行正负误差取绝对值较大的那个*/
                                tmpRet.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, j, FirstDataRow + i), point.AscRefValueStr));/*上行标准数据*/
                                tmpRet.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, j, FirstDataRow + i), point.DescRefValueStr));/*下行标准数据*/
                                tmpRet.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, j, FirstDataRow + i), point.AscUUTValueStr));/*上行实际数据*/
                                tmpRet.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, j, FirstDataRow + i), point.DescUUTValueStr));/*下行实际数据*/
                                tmpRet.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, j, FirstDataRow + i), point.HysterisisErrorStr));/*回差误差*/
                                tmpRet.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, j, FirstDataRow + i), point.AscReadingErrorStr));/*上行误差*/
                                tmpRet.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, j, FirstDataRow + i), point.DescReadingErrorStr));/*下行误差*/


                                // Indication error shows whichever direction's error has the
                                // larger magnitude. With ascending -0.05 and descending 0.03 it
                                // picks the ascending string; on a tie it picks the descending
                                // one.
                                tmpRet.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, j, FirstDataRow + i), Math.Abs(point.AscReadingError) > Math.Abs(point.DescReadingError) ? point.AscReadingErrorStr : point.DescReadingErrorStr));/*仪表示值误差*/
                                // Same larger-magnitude choice applied to the percentage errors,
                                // again falling back to the descending value on a tie.
                                tmpRet.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, j, FirstDataRow + i), Math.Abs(point.AscReadingErrorPercent) > Math.Abs(point.DescReadingErrorPencent) ? point.AscReadingErrorPercentStr : point.DescReadingErrorPercentStr));/*仪表示值误差百分比*/
                                // A cycle passes only if both reading errors are within
                                // |ToleranceOfBase| and the hysteresis error is within
                                // |ToleranceOfHysteresis|, limits included. For example, tolerance
                                // 0.1, errors 0.1 and -0.08, hysteresis 0.02 against 0.05 gives
                                // pass.
                                bool itemStatus = Math.Abs(point.AscReadingError) <= Math.Abs(data1.ToleranceOfBase) && Math.Abs(point.DescReadingError) <= Math.Abs(data1.ToleranceOfBase) && Math.Abs(point.HysterisisError) <= Math.Abs(data1.ToleranceOfHysteresis);
                                // Pass or fail text is fetched through LanguageHelper by resource
                                // key, so the cell holds the localized word rather than a boolean.
                                tmpRet.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, j, FirstDataRow + i), itemStatus ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                            }
                        }
                    }
                }
            }
            else
            {
                // Without as-found data a single empty value is returned for A1. Note the "A1"
                // address form, unlike the "A,6" form used above.
                tmpRet.Add(new NPOIValue(Data1SheetName, "A1", ""));
            }
            return tmpRet;
        }

        public override IEnumerable<NPOIValue> GetData2()
        {
            List<NPOIValue> tmpRet = new List<NPOIValue>();
            // Same layout as GetData1 but fed from the as-left results and written only to the
            // Data2 sheet.
            Process_LOOP_SignalIsolatorConverters_TestData data1 = CalRecord.AsLeftData as Process_LOOP_SignalIsolatorConverters_TestData;
            if (data1 != null)
            {
                ObservableCollection<LOOPSignalIsolatorConverters_SetPointData> processDataSource = data1.SourceProcessData;

                //误差信息头部
                tmpRet.Add(new NPOIValue(Data2SheetName, "B," + (38).ToString(), data1.ToleranceOfBaseStr));
                // These six cells are the ones GetData1 also fills on Data2 from as-found data.
                tmpRet.Add(new NPOIValue(Data2SheetName, "B," + (40).ToString(), data1.MaxHysterisisErrorStr + DataUnit));
                tmpRet.Add(new NPOIValue(Data2SheetName, "B," + (42).ToString(), data1.MaxReadingErrorStr + DataUnit));
                tmpRet.Add(new NPOIValue(Data2SheetName, "B," + (44).ToString(), "±" + data1.ToleranceOfBase.ToString() + DataUnit));
                tmpRet.Add(new NPOIValue(Data2SheetName, "B," + (46).ToString(), data1.ZeroErrorStr + DataUnit));
                tmpRet.Add(new NPOIValue(Data2SheetName, "B," + (48).ToString(), data1.FullErrorStr + DataUnit));
                if (processDataSource != null && processDataSource.Count > 0)
                {
                    for (int i = 0; i < processDataSource.Count; i++)
                    {
                        //这里只取了基本数据
                        LOOPSignalIsolatorConverters_SetPointData item = processDataSource[i];
                        // Rows follow the same FirstDataRow + i rule as the as-found sheet, so
                        // both tables line up row for row.
                        tmpRet.Add(new NPOIValue(Data2SheetName, "A," + (FirstDataRow + i).ToString(), item.SequenceNumber));//序号
                        tmpRet.Add(new NPOIValue(Data2SheetName, "B," + (FirstDataRow + i).ToString(), item.SetPoint));/*设定点*/

                        if (item.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < item.SetPointDataList.Count; j++)
                            {
                                LOOPSignalIsolatorConverters_SingleCyclePointData point = item.SetPointDataList[j];
                                /*上行正负误差取绝对值较大的那个*/
                                tmpRet.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, j, FirstDataRow + i), point.AscRefValueStr));/*上行标准数据*/
                                tmpRet.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, j, FirstDataRow + i), point.DescRefValueStr));/*下行标准数据*/
                                tmpRet.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, j, FirstDataRow + i), point.AscUUTValueStr));/*上行实际数据*/
                                tmpRet.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, j, FirstDataRow + i), point.DescUUTValueStr));/*下行实际数据*/
                                tmpRet.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, j, FirstDataRow + i), point.HysterisisErrorStr));/*回差误差*/
                                tmpRet.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, j, FirstDataRow + i), point.AscReadingErrorStr));/*上行误差*/
                                tmpRet.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, j, FirstDataRow + i), point.DescReadingErrorStr));/*下行误差*/


                                // Larger-magnitude selection, descending on a tie, identical to
                                // the as-found table.
                                tmpRet.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, j, FirstDataRow + i), Math.Abs(point.AscReadingError) > Math.Abs(point.DescReadingError) ? point.AscReadingErrorStr : point.DescReadingErrorStr));/*仪表示值误差*/
                                tmpRet.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, j, FirstDataRow + i), Math.Abs(point.AscReadingErrorPercent) > Math.Abs(point.DescReadingErrorPencent) ? point.AscReadingErrorPercentStr : point.DescReadingErrorPercentStr));/*仪表示值误差百分比*/
                                // Same inclusive pass rule as the as-found table, judged against
                                // this record's own tolerances.
                                bool itemStatus = Math.Abs(point.AscReadingError) <= Math.Abs(data1.ToleranceOfBase) && Math.Abs(point.DescReadingError) <= Math.Abs(data1.ToleranceOfBase) && Math.Abs(point.HysterisisError) <= Math.Abs(data1.ToleranceOfHysteresis);
                                tmpRet.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, j, FirstDataRow + i), itemStatus ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                            }
                        }
                    }
                }
            }
            // Unlike GetData1, no placeholder is added when as-left data is missing, so the list
            // may be empty.
            return tmpRet;
        }

        protected override List<NPOIValue> GetCoverInfo_UUTInfo_UUTIndexInfo()
        {
            // Starts from the base class cover entries and appends one more, so base entries come
            // first.
            List<NPOIValue> tmpRet = base.GetCoverInfo_UUTInfo_UUTIndexInfo();
            LOOPSignalIsolatorConvertersGaugeInfo uut = CalRecord.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;
            // Writes the "(lower~upper)unit" range to the cover sheet using the row/column number
            // overload (5, 3). It is skipped entirely when the UUT info is of another type.
            if (uut != null) tmpRet.Add(new NPOIValue(CoverInfoSheetName, 5, 3, "(" + uut.OutputDownValue.ToString() + "~" + uut.OutputUpValue.ToString() + ")" + uut.OutputSeletedItem.Name));
            return tmpRet;
        }

        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> tmpRet = base.GetCoverResultInfo(isAsLeft);
            // GetTestData picks as-left or as-found data from the flag, and the cast yields null
            // for other test data types.
            Process_LOOP_SignalIsolatorConverters_TestData result = GetTestData(isAsLeft) as Process_LOOP_SignalIsolatorConverters_TestData;
            if (result != null)
            {
                // Each GetCoverParamResult call returns a range of entries that are appended to
                // the base list; the unit suffix again comes from the static DataUnit.
                tmpRet.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, result.MaxReadingErrorStr + DataUnit, isAsLeft));
                tmpRet.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, result.MaxHysterisisErrorStr + DataUnit, isAsLeft));
                // Tolerance is formatted as "±" plus the number plus unit, e.g. "±0.1mA", matching
                // the B44 cell on the data sheets.
                tmpRet.AddRange(GetCoverParamResult(CoverResultItem.TOLERANCE,"±" + result.ToleranceOfBase.ToString() + DataUnit, isAsLeft));
            }
            return tmpRet;
        }
    }
}
