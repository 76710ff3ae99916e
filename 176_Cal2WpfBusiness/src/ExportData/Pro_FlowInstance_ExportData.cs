/*
 * Builds the lists of NPOIValue cell writes that fill a spreadsheet certificate template for an
 * instantaneous flowmeter calibration record. GetUUTInfo_IndexInfoWithChanged writes the input and
 * output ranges to the info sheet and stores the output unit in the static DataUnit. GetData1,
 * GetData2 and GetCoverResultInfo append DataUnit to their error and tolerance text, so they show
 * an empty or earlier unit unless that method runs first. GetData1 reads the as-found data and
 * GetData2 the as-left data; both add one table row per set point and one column block per reading
 * cycle. The cover overrides extend the base class lists with the measuring range and the result
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.SpreadSheet;
using Cal2.DomainModel;
using NPOI.SS.Formula.Eval;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using System.Collections.ObjectModel;


namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 流量计算导出
    /// </summary>
    public class Pro_FlowInstance_ExportData : ProcessExportDataBase,ITelveria
    {
        public override IEnumerable<NPOIValue> GetUUTInfo_IndexInfoWithChanged()
        {
            List<NPOIValue> list = new List<NPOIValue>();

            // The record's UUT info must be a FLOWInstantaneousFlowmetersGaugeInfo: the as-cast
            // yields null for any other type, and the member accesses below would then throw
            // NullReferenceException.
            var uutInof = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.Process.FLOWInstantaneousFlowmetersGaugeInfo;

            // DataUnit is static, so the unit set here is shared by every instance and stays until
            // the next call; the data and cover methods read it.
            DataUnit = uutInof.OutputSeletedItem.Display;

            // Addresses use the "column,row" string form. The input block fills column D at every
            // second row from 12 to 20.
            list.Add(new NPOIValue(InfoSheetName, "D,12", uutInof.InputSeletedItem.DisplayName));
            list.Add(new NPOIValue(InfoSheetName, "D,14", uutInof.InputUpValue));
            list.Add(new NPOIValue(InfoSheetName, "D,16", uutInof.InputDownValue));
            list.Add(new NPOIValue(InfoSheetName, "D,18", uutInof.InputSeletedItem.Name));
            // Range text is "(down~up)" followed by the input item's Name; for example, down 0 and
            // up 100 give "(0~100)" plus the name.
            list.Add(new NPOIValue(InfoSheetName, "D,20", "(" + uutInof.InputDownValue.ToString() + "~" + uutInof.InputUpValue.ToString() + ")" + uutInof.InputSeletedItem.Name));


            // The output block repeats the input layout in column D, rows 36 to 44.
            list.Add(new NPOIValue(InfoSheetName, "D,36", uutInof.OutputSeletedItem.Display));
            list.Add(new NPOIValue(InfoSheetName, "D,38", uutInof.OutputUpValue));
            list.Add(new NPOIValue(InfoSheetName, "D,40", uutInof.OutputDownValue));
            list.Add(new NPOIValue(InfoSheetName, "D,42", uutInof.OutputSeletedItem.Display));
            // This range line appends OutputSeletedItem.Names, while row 36 and row 42 use
            // Display.
            list.Add(new NPOIValue(InfoSheetName, "D,44", "(" + uutInof.OutputDownValue.ToString() + "~" + uutInof.OutputUpValue.ToString() + ")" + uutInof.OutputSeletedItem.Names));
            return list;
        }

        public override IEnumerable<NPOIValue> GetData1()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            var data = CalRecord.AsFoundData as Process_FLOW_InstantaneousFlowmeters_TestData;

            if (data != null)
            {
                ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData> setPointDataList = data.SourceProcessData;

                // Summary rows 38, 40, 42 and 44 in column B, filled from the as-found data on
                // both data sheets. The row 38 text carries no unit.
                list.Add(new NPOIValue(Data1SheetName, "B," + (38).ToString(), data.ToleranceOfBaseStr));
                list.Add(new NPOIValue(Data1SheetName, "B," + (40).ToString(), data.MaxHysterisisErrorStr + DataUnit));
                list.Add(new NPOIValue(Data1SheetName, "B," + (42).ToString(), data.MaxReadingErrorStr + DataUnit));
                // The tolerance is shown as a symmetric band; for example, ToleranceOfBase 0.5
                // with DataUnit "U" gives "±0.5U".
                list.Add(new NPOIValue(Data1SheetName, "B," + (44).ToString(), "±" + data.ToleranceOfBase.ToString() + DataUnit));

                // The same four as-found summary cells are also added for Data2SheetName, and
                // GetData2 adds entries for these same Data2 cells from the as-left data.
                list.Add(new NPOIValue(Data2SheetName, "B," + (38).ToString(), data.ToleranceOfBaseStr));
                list.Add(new NPOIValue(Data2SheetName, "B," + (40).ToString(), data.MaxHysterisisErrorStr + DataUnit));
                list.Add(new NPOIValue(Data2SheetName, "B," + (42).ToString(), data.MaxReadingErrorStr + DataUnit));
                list.Add(new NPOIValue(Data2SheetName, "B," + (44).ToString(), "±" + data.ToleranceOfBase.ToString() + DataUnit));


                // A null or empty set-point collection leaves only the summary cells in the list.
                if (setPointDataList != null && setPointDataList.Count > 0)
                {
                    for (int i = 0; i < setPointDataList.Count; i++)
                    {
                        var setPointData = setPointDataList[i];

                        // Set point i goes on row FirstDataRow + i; with FirstDataRow 6, the third
                        // set point (i = 2) lands on row 8.
                        list.Add(new NPOIValue(Data1SheetName, "A," + (FirstDataRow + i).ToString(), setPointData.SequenceNumber));
                        list.Add(new NPOIValue(Data1SheetName, "B," + (FirstDataRow + i).ToString(), setPointData.SetPoint));


                        // Each entry of SetPointDataList is one reading cycle at this set point; h
                        // is passed with OneCycleWidthInExcel so that each cycle's cells are
                        // placed in their own column block.
                        if (setPointData.SetPointDataList.Count > 0)
                        {
                            for (int h = 0; h < setPointData.SetPointDataList.Count; h++)
                            {
                                var pointData = setPointData.SetPointDataList[h];
                                // Columns C to H hold the ascending and descending reference,
                                // reference EMF and UUT values, in that order.
                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.AscRefValueStr));

                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.DescRefValueStr));

                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.AscRefEMFValueStr));

                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.DescRefEMFValueStr));

                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.AscUUTValueStr));

                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.DescUUTValueStr));

                                // Columns I, J and K hold the hysteresis error and the ascending
                                // and descending reading errors.
                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.HysterisisErrorStr));

                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.AscReadingErrorStr));

                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.DescReadingErrorStr));

                                // Column L shows whichever reading error has the larger magnitude.
                                // Ties go to the descending value; for example, ascending -0.3 and
                                // descending 0.2 show the ascending string.
                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, h, FirstDataRow + i), Math.Abs(pointData.AscReadingError) > Math.Abs(pointData.DescReadingError) ? pointData.AscReadingErrorStr : pointData.DescReadingErrorStr));

                                // Column M uses the same larger-magnitude rule for the percentage
                                // errors, with ties again going to the descending value.
                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("M", OneCycleWidthInExcel, h, FirstDataRow + i), Math.Abs(pointData.AscReadingErrorPercent) > Math.Abs(pointData.DescReadingErrorPencent) ? pointData.AscReadingErrorPercentStr : pointData.DescReadingErrorPercentStr));

                                // A point passes only when both reading errors are within the base
                                // tolerance and the hysteresis error is within the hysteresis
                                // tolerance. All values are compared as magnitudes, so the sign of
                                // a tolerance does not matter. For example, tolerance 0.5 with
                                // errors 0.4 and -0.6 fails.
                                bool isPass = Math.Abs(pointData.AscReadingError) <= Math.Abs(data.ToleranceOfBase) && Math.Abs(pointData.DescReadingError) <= Math.Abs(data.ToleranceOfBase) && Math.Abs(pointData.HysterisisError) <= Math.Abs(data.ToleranceOfHysteresis);

                                // The verdict text comes from LanguageHelper, so it follows the
                                // current UI language.
                                list.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("N", OneCycleWidthInExcel, h, FirstDataRow + i), isPass ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                            }
                        }
                    }
                }
            }
            else
            {
                // With no as-found data of this type, the method returns one entry writing an
                // empty string to "A1" instead of an empty list.
                list.Add(new NPOIValue(Data1SheetName, "A1", ""));
            }
            return list;
        }

        public override IEnumerable<NPOIValue> GetData2()
        {

            List<NPOIValue> list = new List<NPOIValue>();
            // The as-left counterpart of GetData1. It writes only to Data2SheetName and returns an
            // empty list when the as-left data is missing or of another type.
            var data = CalRecord.AsLeftData as Process_FLOW_InstantaneousFlowmeters_TestData;

            if (data != null)
            {
                ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData> setPointDataList = data.SourceProcessData;

                // These writes target the same Data2 summary cells that GetData1 also fills from
                // the as-found data.
                list.Add(new NPOIValue(Data2SheetName, "B," + (38).ToString(), data.ToleranceOfBaseStr));
                list.Add(new NPOIValue(Data2SheetName, "B," + (40).ToString(), data.MaxHysterisisErrorStr + DataUnit));
                list.Add(new NPOIValue(Data2SheetName, "B," + (42).ToString(), data.MaxReadingErrorStr + DataUnit));
                list.Add(new NPOIValue(Data2SheetName, "B," + (44).ToString(), "±" + data.ToleranceOfBase.ToString() + DataUnit));


                if (setPointDataList != null && setPointDataList.Count > 0)
                {
                    for (int i = 0; i < setPointDataList.Count; i++)
                    {
                        var setPointData = setPointDataList[i];

                        // The row and column layout matches GetData1: one row per set point
                        // starting at FirstDataRow, and one column block per cycle.
                        list.Add(new NPOIValue(Data2SheetName, "A," + (FirstDataRow + i).ToString(), setPointData.SequenceNumber));
                        list.Add(new NPOIValue(Data2SheetName, "B," + (FirstDataRow + i).ToString(), setPointData.SetPoint));


                        if (setPointData.SetPointDataList.Count > 0)
                        {
                            for (int h = 0; h < setPointData.SetPointDataList.Count; h++)
                            {
                                var pointData = setPointData.SetPointDataList[h];
                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.AscRefValueStr));

                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.DescRefValueStr));

                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.AscRefEMFValueStr));

                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.DescRefEMFValueStr));

                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.AscUUTValueStr));

                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.DescUUTValueStr));

                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.HysterisisErrorStr));

                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.AscReadingErrorStr));

                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, h, FirstDataRow + i), pointData.DescReadingErrorStr));

                                // Columns L and M use the same larger-magnitude selection as in
                                // GetData1, with ties going to the descending value.
                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, h, FirstDataRow + i), Math.Abs(pointData.AscReadingError) > Math.Abs(pointData.DescReadingError) ? pointData.AscReadingErrorStr : pointData.DescReadingErrorStr));

                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("M", OneCycleWidthInExcel, h, FirstDataRow + i), Math.Abs(pointData.AscReadingErrorPercent) > Math.Abs(pointData.DescReadingErrorPencent) ? pointData.AscReadingErrorPercentStr : pointData.DescReadingErrorPercentStr));

                                // The pass rule is identical to GetData1's: both reading errors
                                // within the base tolerance and the hysteresis error within the
                                // hysteresis tolerance.
                                bool isPass = Math.Abs(pointData.AscReadingError) <= Math.Abs(data.ToleranceOfBase) && Math.Abs(pointData.DescReadingError) <= Math.Abs(data.ToleranceOfBase) && Math.Abs(pointData.HysterisisError) <= Math.Abs(data.ToleranceOfHysteresis);

                                list.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("N", OneCycleWidthInExcel, h, FirstDataRow + i), isPass ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                            }
                        }
                    }
                }
            }
            return list;
        }

        #region 封面数据相关

        /// <summary>
        /// Starts from the base class cover entries and appends the measuring range. This uses the
        /// overload that takes numeric row and column arguments, 5 and 3, instead of an address
        /// string.
        /// </summary>
        protected override List<NPOIValue> GetCoverInfo_UUTInfo_UUTIndexInfo()
        {
            var list = base.GetCoverInfo_UUTInfo_UUTIndexInfo();

            // Here the cast result is null-checked, so a record of another UUT type still gets the
            // base cover entries without the range.
            var uutInof = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.Process.FLOWInstantaneousFlowmetersGaugeInfo;

            //测量范围
            if (uutInof != null)
                list.Add(new NPOIValue(CoverInfoSheetName, 5, 3, "(" + uutInof.InputDownValue.ToString() + "~" + uutInof.InputUpValue.ToString() + ")" + uutInof.InputSeletedItem.Name));

            return list;
        }

        /// <summary>
        /// isAsLeft chooses, through GetTestData, whether the cover results come from the as-left
        /// or the as-found data.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            var list = base.GetCoverResultInfo(isAsLeft);

            // When the test data is not flowmeter data, only the base result rows are returned.
            var data = GetTestData(isAsLeft) as Process_FLOW_InstantaneousFlowmeters_TestData;

            if (data != null)
            {
                // Three result items are added: indicator error, hysteresis error and tolerance,
                // each suffixed with DataUnit, the tolerance as "±value".
                list.AddRange(GetCoverParamResult(ExportDataBase.CoverResultItem.INDICATOR_ERROR, data.MaxReadingErrorStr + DataUnit, isAsLeft));
                list.AddRange(GetCoverParamResult(ExportDataBase.CoverResultItem.HYSTERESIS_ERROR, data.MaxHysterisisErrorStr + DataUnit, isAsLeft));
                list.AddRange(GetCoverParamResult(ExportDataBase.CoverResultItem.TOLERANCE, "±" + data.ToleranceOfBase.ToString() + DataUnit, isAsLeft));
            }

            return list;
        }
        #endregion

        /// <summary>
        /// These layout values are static fields, so a change affects every instance. They set the
        /// column span of one reading cycle (13) and the first set-point row (6) used by both data
        /// methods.
        /// </summary>
        public static int OneCycleWidthInExcel = 13;
        public static int FirstDataRow = 6;
        /// <summary>
        /// DataUnit starts empty and is only set by GetUUTInfo_IndexInfoWithChanged.
        /// </summary>
        public static string DataUnit = string.Empty;
    }
}
