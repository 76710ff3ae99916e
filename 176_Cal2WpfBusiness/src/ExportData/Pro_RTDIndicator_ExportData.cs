/*
 * Turns one RTD-indicator calibration record into lists of cell writes (sheet name, cell position,
 * value) for a spreadsheet certificate template; no workbook is touched here.
 * GetUUTInfo_IndexInfoWithChanged fills the info sheet from the unit-under-test settings and
 * stores the selected unit's display text in the static DataUnit. GetData1 and GetData2 append
 * that text to their error and tolerance values, so the info step must run first for each record,
 * or the suffix is empty or left over from an earlier export. GetData1 handles the as-found data
 * and GetData2 the as-left data, using the same layout: summary values in column B, then one row
 * per set point with per-cycle columns.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace Cal2.Wpf.Business.ExportData
{
    using Cal2.DomainModel.Calibration.TestData.Process;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    using Cal2.SpreadSheet;
    using CertificateTemplate = Cal2.SpreadSheet.CertificateTemplate;
    using Cal2.Util;
    using System.Windows;

    /// <summary>
    /// Fixes the cell layout for RTD indicator certificates; the base class supplies CalRecord and
    /// the sheet names used in every write.
    /// </summary>
    public class Pro_RTDIndicator_ExportData
        : ProcessExportDataBase
    {
        /// <summary>
        /// Passed as the cycle width to GetTemplateLocationStr along with the cycle index, so
        /// changing it moves where every cycle after the first lands.
        /// </summary>
        public static int OneCycleWidthInExcel = 11;

        /// <summary>
        /// Spreadsheet row of the first set point; set point i is written to row FirstDataRow + i.
        /// </summary>
        public static int FirstDataRow = 6;

        /// <summary>
        /// Static, so it is shared by all instances and keeps the last unit set by any export until
        /// the next info step overwrites it.
        /// </summary>
        public static string DataUnit = string.Empty;

        #region 根据模板，找到对应的Sheet与写入的坐标。

        /// <summary>
        /// Writes the same five values twice on the info sheet, in column D at rows 12 to 20 and
        /// again at rows 36 to 44, and records the unit for the data methods.
        /// </summary>
        public override IEnumerable<CertificateTemplate.NPOIValue> GetUUTInfo_IndexInfoWithChanged()
        {
            List<CertificateTemplate.NPOIValue> d = new List<CertificateTemplate.NPOIValue>();
            // The result is dereferenced right away with no null check, so UUTInfo has to be an
            // RTDIndicatorGaugeInfo here.
            RTDIndicatorGaugeInfo uutinfo = this.CalRecord.UUTInfo as RTDIndicatorGaugeInfo;

            // Must happen before GetData1 and GetData2 build their lists, since they read DataUnit
            // while building them.
            Pro_RTDIndicator_ExportData.DataUnit = uutinfo.UnitSelected.Display;
            d.Add(new CertificateTemplate.NPOIValue(this.InfoSheetName, @"D,12", uutinfo.RTDSignalTypeSeleted));
            d.Add(new CertificateTemplate.NPOIValue(this.InfoSheetName, @"D,14", uutinfo.UpValue));
            d.Add(new CertificateTemplate.NPOIValue(this.InfoSheetName, @"D,16", uutinfo.DownValue));
            d.Add(new CertificateTemplate.NPOIValue(this.InfoSheetName, @"D,18", uutinfo.UnitSelected));
            // Range text in the form (down~up) followed by the unit's ToString(), for example
            // DownValue 0 and UpValue 100 give "(0~100)" and then the unit text.
            d.Add(new CertificateTemplate.NPOIValue(this.InfoSheetName, @"D,20", "(" + uutinfo.DownValue.ToString() + "~" + uutinfo.UpValue.ToString() + ")" + uutinfo.UnitSelected.ToString()));

            // Second copy of the block above, to rows 36 to 44 of the same sheet.
            d.Add(new CertificateTemplate.NPOIValue(this.InfoSheetName, @"D,36", uutinfo.RTDSignalTypeSeleted));
            d.Add(new CertificateTemplate.NPOIValue(this.InfoSheetName, @"D,38", uutinfo.UpValue));
            d.Add(new CertificateTemplate.NPOIValue(this.InfoSheetName, @"D,40", uutinfo.DownValue));
            d.Add(new CertificateTemplate.NPOIValue(this.InfoSheetName, @"D,42", uutinfo.UnitSelected));
            d.Add(new CertificateTemplate.NPOIValue(this.InfoSheetName, @"D,44", "(" + uutinfo.DownValue.ToString() + "~" + uutinfo.UpValue.ToString() + ")" + uutinfo.UnitSelected.ToString()));

            return d;
        }

        /// <summary>
        /// Builds the as-found writes: summary cells on both data sheets, then one row per set
        /// point on the first data sheet; returns an empty list when AsFoundData is not RTD
        /// indicator test data.
        /// </summary>
        public override IEnumerable<CertificateTemplate.NPOIValue> GetData1()
        {
            List<CertificateTemplate.NPOIValue> d = new List<CertificateTemplate.NPOIValue>();

            // A failed cast yields null, which the next check turns into an empty result rather
            // than an exception.
            Process_RTD_Indicator_TestData exportdata = this.CalRecord.AsFoundData as Process_RTD_Indicator_TestData;
            // Column B rows 38 to 48 take, in order, tolerance text, max hysteresis error, max
            // reading error, ± tolerance, zero error and full-scale error.
            if (exportdata != null)
            {
                ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.RTDIndicator_SetPointData> pointlist = exportdata.SourceProcessData;

                // The tolerance text is written without the DataUnit suffix, unlike the error rows
                // below it.
                d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, @"B," + (38).ToString(), exportdata.ToleranceOfBaseStr));

                d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, @"B," + (40).ToString(), exportdata.MaxHysterisisErrorStr + Pro_RTDIndicator_ExportData.DataUnit));
                d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, @"B," + (42).ToString(), exportdata.MaxReadingErrorStr + Pro_RTDIndicator_ExportData.DataUnit));
                // Built from the numeric tolerance, so a tolerance of 0.5 with a DataUnit of °C
                // reads ±0.5°C.
                d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, @"B," + (44).ToString(), "±" + exportdata.ToleranceOfBase.ToString() + Pro_RTDIndicator_ExportData.DataUnit));
                d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, @"B," + (46).ToString(), exportdata.ZeroErrorStr + Pro_RTDIndicator_ExportData.DataUnit));
                d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, @"B," + (48).ToString(), exportdata.FullErrorStr + Pro_RTDIndicator_ExportData.DataUnit));

                // The same as-found summary also goes to the second data sheet, at the same cells
                // that GetData2 fills from the as-left data.
                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, @"B," + (38).ToString(), exportdata.ToleranceOfBaseStr));

                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, @"B," + (40).ToString(), exportdata.MaxHysterisisErrorStr + Pro_RTDIndicator_ExportData.DataUnit));
                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, @"B," + (42).ToString(), exportdata.MaxReadingErrorStr + Pro_RTDIndicator_ExportData.DataUnit));
                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, @"B," + (44).ToString(), "±" + exportdata.ToleranceOfBase.ToString() + Pro_RTDIndicator_ExportData.DataUnit));
                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, @"B," + (46).ToString(), exportdata.ZeroErrorStr + Pro_RTDIndicator_ExportData.DataUnit));
                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, @"B," + (48).ToString(), exportdata.FullErrorStr + Pro_RTDIndicator_ExportData.DataUnit));

                // With no set points, only the summary cells are returned.
                if (pointlist != null && pointlist.Count > 0)
                {
                    for (int i = 0; i < pointlist.Count; i++)
                    {
                        Cal2.DomainModel.Calibration.SetPointData.RTDIndicator_SetPointData onepoint = pointlist[i];
                        // Column A holds the sequence number and column B the set point, both on
                        // row FirstDataRow + i, so the third point (i = 2) goes to row 8.
                        d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, "A," + (Pro_RTDIndicator_ExportData.FirstDataRow + i).ToString(), onepoint.SequenceNumber));
                        d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, "B," + (Pro_RTDIndicator_ExportData.FirstDataRow + i).ToString(), onepoint.SetPoint));

                        // A set point with no cycles still gets its A and B cells;
                        // SetPointDataList itself is read without a null check.
                        if (onepoint.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < onepoint.SetPointDataList.Count; j++)
                            {
                                DomainModel.Calibration.SetPointData.RTDIndicator_SingleCyclePointData singlecycleone = onepoint.SetPointDataList[j];

                                // Each cycle j writes columns C through L, each placed by passing
                                // the base column letter, the cycle width, j and the row to
                                // GetTemplateLocationStr.
                                d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("C", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.AscRefValueStr));
                                d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("D", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.DescRefValueStr));
                                d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("E", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.AscUUTValueStr));
                                d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("F", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.DescUUTValueStr));

                                d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("G", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.HysterisisErrorStr));

                                d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("H", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.AscReadingErrorStr));
                                d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("I", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.DescReadingErrorStr));


                                // Compares the numeric ascending and descending reading errors but
                                // writes the string of the larger one; on a tie the descending
                                // text is used because the test is strict, so 0.2 against 0.3
                                // writes the descending text.
                                d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("J", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.AscReadingError > singlecycleone.DescReadingError ? singlecycleone.AscReadingErrorStr : singlecycleone.DescReadingErrorStr));
                                // Same larger-of choice for the percentage errors, with the
                                // descending value again winning ties.
                                d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("K", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.AscReadingErrorPercent > singlecycleone.DescReadingErrorPencent ? singlecycleone.AscReadingErrorPercentStr : singlecycleone.DescReadingErrorPercentStr));

                                // The pass or fail text comes from the whole set point's Passed
                                // flag, so every cycle of a point shows the same result; a null
                                // flag counts as fail through GetValueOrDefault.
                                d.Add(new CertificateTemplate.NPOIValue(this.Data1SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("L", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), onepoint.Passed.GetValueOrDefault() ? ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                            }
                        }

                    }
                }
            }

            // Order of the list follows the loops: summary cells first, then each set point's A
            // and B cells followed by its cycles.
            return d;
        }

        /// <summary>
        /// Mirror of GetData1 for AsLeftData, but writes only to the second data sheet, with the
        /// same rows, columns and choices.
        /// </summary>
        public override IEnumerable<CertificateTemplate.NPOIValue> GetData2()
        {
            List<CertificateTemplate.NPOIValue> d = new List<CertificateTemplate.NPOIValue>();

            // A record without as-left RTD indicator data returns an empty list, leaving only what
            // GetData1 aimed at the second data sheet.
            Process_RTD_Indicator_TestData exportdata = this.CalRecord.AsLeftData as Process_RTD_Indicator_TestData;

            if (exportdata != null)
            {
                ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.RTDIndicator_SetPointData> pointlist = exportdata.SourceProcessData;

                // These summary cells are the same B38 to B48 cells GetData1 also fills with
                // as-found values.
                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, @"B," + (38).ToString(), exportdata.ToleranceOfBaseStr));

                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, @"B," + (40).ToString(), exportdata.MaxHysterisisErrorStr + Pro_RTDIndicator_ExportData.DataUnit));
                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, @"B," + (42).ToString(), exportdata.MaxReadingErrorStr + Pro_RTDIndicator_ExportData.DataUnit));
                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, @"B," + (44).ToString(), "±" + exportdata.ToleranceOfBase.ToString() + Pro_RTDIndicator_ExportData.DataUnit));
                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, @"B," + (46).ToString(), exportdata.ZeroErrorStr + Pro_RTDIndicator_ExportData.DataUnit));
                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, @"B," + (48).ToString(), exportdata.FullErrorStr + Pro_RTDIndicator_ExportData.DataUnit));

                // With no set points only the summary cells are returned, as in GetData1.
                if (pointlist != null && pointlist.Count > 0)
                {
                    for (int i = 0; i < pointlist.Count; i++)
                    {
                        Cal2.DomainModel.Calibration.SetPointData.RTDIndicator_SetPointData onepoint = pointlist[i];
                        d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, "A," + (Pro_RTDIndicator_ExportData.FirstDataRow + i).ToString(), onepoint.SequenceNumber));
                        d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, "B," + (Pro_RTDIndicator_ExportData.FirstDataRow + i).ToString(), onepoint.SetPoint));

                        if (onepoint.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < onepoint.SetPointDataList.Count; j++)
                            {
                                DomainModel.Calibration.SetPointData.RTDIndicator_SingleCyclePointData singlecycleone = onepoint.SetPointDataList[j];

                                // Cycle columns are placed exactly as in GetData1, so both data
                                // sheets need the same template layout.
                                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("C", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.AscRefValueStr));
                                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("D", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.DescRefValueStr));
                                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("E", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.AscUUTValueStr));
                                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("F", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.DescUUTValueStr));

                                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("G", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.HysterisisErrorStr));

                                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("H", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.AscReadingErrorStr));
                                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("I", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.DescReadingErrorStr));


                                // Larger-of choice with the strict comparison, so ties write the
                                // descending text.
                                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("J", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.AscReadingError > singlecycleone.DescReadingError ? singlecycleone.AscReadingErrorStr : singlecycleone.DescReadingErrorStr));
                                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("K", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), singlecycleone.AscReadingErrorPercent > singlecycleone.DescReadingErrorPencent ? singlecycleone.AscReadingErrorPercentStr : singlecycleone.DescReadingErrorPercentStr));

                                // Null or false Passed flags both give the localized fail text.
                                d.Add(new CertificateTemplate.NPOIValue(this.Data2SheetName, CertificateTemplate.ExportCellCRToNumHelper.GetTemplateLocationStr("L", Pro_RTDIndicator_ExportData.OneCycleWidthInExcel, j, Pro_RTDIndicator_ExportData.FirstDataRow + i), onepoint.Passed.GetValueOrDefault() ? ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                            }
                        }

                    }
                }
            }

            // The returned list is built anew on each call.
            return d;
        }


        #endregion
    }
}
