/*
 * Turns an RTD transmitter calibration record into a list of spreadsheet cell values. Each value
 * is an NPOIValue naming a sheet, a "column,row" address and the value to write.
 * GetUUTInfo_IndexInfoWithChanged fills the gauge and transmitter range cells on the info sheet
 * and stores the display unit in the static DataUnit. GetData1 and GetData2 append DataUnit to
 * their error and tolerance strings, so the UUT info call has to come first for those cells to
 * carry a unit. GetData1 reads the as-found data and GetData2 the as-left data; both write one row
 * per set point from FirstDataRow down, with one column block per cycle.
 */
using System.Collections.Generic;
using System.Text;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Each Get method builds a new list on every call; apart from the static DataUnit, nothing is
    /// kept between calls.
    /// </summary>
    public class Pro_RTDTransmitters_ExportData : ProcessExportDataBase
    {
        /// <summary>
        /// ExportData_UUTInfo, contain Unit
        /// </summary>
        public override IEnumerable<NPOIValue> GetUUTInfo_IndexInfoWithChanged()
        {
            List<NPOIValue> lstValue = new List<NPOIValue>();

            // The record's UUT info must be an RTDTransmittersGaugeInfo: the as-cast yields null
            // for any other type, and the next line reads from it without a check.
            Cal2.DomainModel.Calibration.UUTInfo.Process.RTDTransmittersGaugeInfo rtdGaugeInfo =
                CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.Process.RTDTransmittersGaugeInfo;

            // Sets the shared unit suffix that GetData1 and GetData2 append later; Display is used
            // here, while the cells below write the unit object itself or its ToString text.
            DataUnit = rtdGaugeInfo.UnitSelected.Display;

            //Gauge (D12~D20)
            lstValue.Add(new NPOIValue(InfoSheetName, "D,12", rtdGaugeInfo.RTDSignalTypeSeleted));
            // Gauge upper and lower limits go in D14 and D16, and the unit object itself goes in
            // D18.
            lstValue.Add(new NPOIValue(InfoSheetName, "D,14", rtdGaugeInfo.UpValue));
            lstValue.Add(new NPOIValue(InfoSheetName, "D,16", rtdGaugeInfo.DownValue));
            lstValue.Add(new NPOIValue(InfoSheetName, "D,18", rtdGaugeInfo.UnitSelected));
            // Builds the range text as down, tilde, up, then the unit; e.g. DownValue 0 and
            // UpValue 100 give "(0~100)" followed by the unit's ToString text.
            lstValue.Add(new NPOIValue(InfoSheetName, "D,20", "(" + rtdGaugeInfo.DownValue.ToString() + "~" + rtdGaugeInfo.UpValue.ToString() + ")" + rtdGaugeInfo.UnitSelected.ToString()));

            //Transmitter (D36~D44)
            lstValue.Add(new NPOIValue(InfoSheetName, "D,36", rtdGaugeInfo.RTDSignalTypeSeleted));
            // The transmitter block uses its own limits and unit, and writes the unit by Name
            // rather than Display.
            lstValue.Add(new NPOIValue(InfoSheetName, "D,38", rtdGaugeInfo.TransMitterUpValue));
            lstValue.Add(new NPOIValue(InfoSheetName, "D,40", rtdGaugeInfo.TransMitterDownValue));
            lstValue.Add(new NPOIValue(InfoSheetName, "D,42", rtdGaugeInfo.TransMitterUnit.Name));
            // Same range format with transmitter values, e.g. down 4, up 20 and Name "mA" give
            // "(4~20)mA".
            lstValue.Add(new NPOIValue(InfoSheetName, "D,44", "(" + rtdGaugeInfo.TransMitterDownValue.ToString() + "~" + rtdGaugeInfo.TransMitterUpValue.ToString() + ")" + rtdGaugeInfo.TransMitterUnit.Name));

            return lstValue;
        }
        /// <summary>
        /// Block width passed to the cell helper with each cycle index, so that cycle j's copies of
        /// columns C to N are placed from it.
        /// </summary>
        public static int OneCycleWidthInExcel = 13;
        /// <summary>
        /// Row of the first set point; point i goes to row FirstDataRow + i, so the third point (i
        /// = 2) lands on row 8.
        /// </summary>
        public static int FirstDataRow = 6;
        /// <summary>
        /// Unit suffix shared by every instance; it stays empty until
        /// GetUUTInfo_IndexInfoWithChanged runs, then keeps the last unit set.
        /// </summary>
        public static string DataUnit = string.Empty;
        /// <summary>
        /// ExportData of First test data 
        /// </summary>
        public override IEnumerable<NPOIValue> GetData1()
        {
            List<NPOIValue> lstValue = new List<NPOIValue>();
            // As-found data; if it is missing or of another test data type, the method returns an
            // empty list.
            Process_RTD_Transmitters_TestData rtdTransmiiterTestData = CalRecord.AsFoundData as Process_RTD_Transmitters_TestData;
            if (rtdTransmiiterTestData != null)
            {
                var observableRTDSinglePoint = rtdTransmiiterTestData.SourceProcessData;//RTD 测试点数据

                //基础信息
                lstValue.Add(new NPOIValue(Data1SheetName, "B," + 38.ToString(), rtdTransmiiterTestData.ToleranceOfBaseStr));
                // The error summaries get DataUnit appended, so they carry no unit if the UUT info
                // has not been exported first.
                lstValue.Add(new NPOIValue(Data1SheetName, "B," + 40.ToString(), rtdTransmiiterTestData.MaxHysterisisErrorStr + DataUnit));
                lstValue.Add(new NPOIValue(Data1SheetName, "B," + 42.ToString(), rtdTransmiiterTestData.MaxReadingErrorStr + DataUnit));
                // Tolerance is shown as ± plus value plus unit, e.g. ToleranceOfBase 0.5 and
                // DataUnit "K" give "±0.5K".
                lstValue.Add(new NPOIValue(Data1SheetName, "B," + 44.ToString(), "±" + rtdTransmiiterTestData.ToleranceOfBase.ToString() + DataUnit));


                // The as-found summary is also written to the Data2 sheet at B38 to B44; GetData2
                // writes as-left values to those same cells, so both lists carry entries for them.
                lstValue.Add(new NPOIValue(Data2SheetName, "B," + 38.ToString(), rtdTransmiiterTestData.ToleranceOfBaseStr));
                lstValue.Add(new NPOIValue(Data2SheetName, "B," + 40.ToString(), rtdTransmiiterTestData.MaxHysterisisErrorStr + DataUnit));
                lstValue.Add(new NPOIValue(Data2SheetName, "B," + 42.ToString(), rtdTransmiiterTestData.MaxReadingErrorStr + DataUnit));
                lstValue.Add(new NPOIValue(Data2SheetName, "B," + 44.ToString(), "±" + rtdTransmiiterTestData.ToleranceOfBase.ToString() + DataUnit));

                //检测点信息
                if (observableRTDSinglePoint != null && observableRTDSinglePoint.Count > 0)
                {
                    // With no set points, whether null or empty, only the summary cells above are
                    // produced.
                    for (int i = 0; i < observableRTDSinglePoint.Count; i++)//point循环
                    {
                        RTDTransmitters_SetPointData observableRTDSinglePointData = observableRTDSinglePoint[i];
                        //A1,B1
                        lstValue.Add(new NPOIValue(Data1SheetName, "A," + (FirstDataRow + i).ToString(), observableRTDSinglePointData.SequenceNumber));
                        lstValue.Add(new NPOIValue(Data1SheetName, "B," + (FirstDataRow + i).ToString(), observableRTDSinglePointData.SetPoint));
                        // A point with no cycles still gets its A and B cells but no cycle
                        // columns.
                        if (observableRTDSinglePointData.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < observableRTDSinglePointData.SetPointDataList.Count; j++)
                            {
                                RTDTransmitters_SingleCyclePointData singleCyclePointData = observableRTDSinglePointData.SetPointDataList[j];
                              
                                // For each cycle j, columns C to N are written on the point's row;
                                // the base letter, block width, cycle index and row are all passed
                                // to the helper to place the cell.
                                lstValue.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.AscRefValueStr));
                                lstValue.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.DescRefValueStr));

                                lstValue.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.AscRefEMFValueStr));
                                lstValue.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.DescRefEMFValueStr));

                                lstValue.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.AscUUTValueStr));
                                lstValue.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.DescUUTValueStr));

                                lstValue.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.HysterisisErrorStr));

                                lstValue.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.AscReadingErrorStr));
                                lstValue.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.DescReadingErrorStr));

                                // Column L keeps whichever of the ascending and descending reading
                                // errors is larger by numeric value and writes its string; on a
                                // tie the descending one wins, e.g. 0.2 against 0.2 writes
                                // DescReadingErrorStr.
                                lstValue.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.AscReadingError > singleCyclePointData.DescReadingError ? singleCyclePointData.AscReadingErrorStr : singleCyclePointData.DescReadingErrorStr));
                                // Column M applies the same rule to the percent errors, with ties
                                // again going to the descending value.
                                lstValue.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("M", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.AscReadingErrorPercent > singleCyclePointData.DescReadingErrorPencent ? singleCyclePointData.AscReadingErrorPercentStr : singleCyclePointData.DescReadingErrorPercentStr));

                                // The pass text is the point's verdict, not the cycle's, so every
                                // cycle block on the row repeats it; any Passed value other than
                                // true gives the unpass string.
                                lstValue.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("N", OneCycleWidthInExcel, j, FirstDataRow + i), observableRTDSinglePointData.Passed == true ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                            }
                        }
                    }
                }
            }
            return lstValue;
        }

        /// <summary>
        /// ExportData of Second test data 
        /// </summary>
        public override IEnumerable<NPOIValue> GetData2()
        {
            List<NPOIValue> lstValue = new List<NPOIValue>();
            // As-left data fills only the Data2 sheet; a missing or differently typed record gives
            // an empty list.
            Process_RTD_Transmitters_TestData rtdTransmiiterTestData = CalRecord.AsLeftData as Process_RTD_Transmitters_TestData;
            if (rtdTransmiiterTestData != null)
            {
                var observableRTDSinglePoint = rtdTransmiiterTestData.SourceProcessData;//RTD 测试点数据
                               
                // These are the same summary cells GetData1 fills from as-found data, and the unit
                // suffix again depends on DataUnit having been set.
                lstValue.Add(new NPOIValue(Data2SheetName, "B," + 38.ToString(), rtdTransmiiterTestData.ToleranceOfBaseStr));
                lstValue.Add(new NPOIValue(Data2SheetName, "B," + 40.ToString(), rtdTransmiiterTestData.MaxHysterisisErrorStr + DataUnit));
                lstValue.Add(new NPOIValue(Data2SheetName, "B," + 42.ToString(), rtdTransmiiterTestData.MaxReadingErrorStr + DataUnit));
                lstValue.Add(new NPOIValue(Data2SheetName, "B," + 44.ToString(), "±" + rtdTransmiiterTestData.ToleranceOfBase.ToString() + DataUnit));
                //检测点信息
                if (observableRTDSinglePoint != null && observableRTDSinglePoint.Count > 0)
                {
                    // The row and column layout matches GetData1 exactly, so a template change has
                    // to be made in both loops.
                    for (int i = 0; i < observableRTDSinglePoint.Count; i++)//point循环
                    {
                        RTDTransmitters_SetPointData observableRTDSinglePointData = observableRTDSinglePoint[i];
                        //A1,B1
                        lstValue.Add(new NPOIValue(Data2SheetName, "A," + (FirstDataRow + i).ToString(), observableRTDSinglePointData.SequenceNumber));
                        lstValue.Add(new NPOIValue(Data2SheetName, "B," + (FirstDataRow + i).ToString(), observableRTDSinglePointData.SetPoint));


                        if (observableRTDSinglePointData.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < observableRTDSinglePointData.SetPointDataList.Count; j++)
                            {
                                RTDTransmitters_SingleCyclePointData singleCyclePointData = observableRTDSinglePointData.SetPointDataList[j];

                                lstValue.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.AscRefValueStr));
                                lstValue.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.DescRefValueStr));

                                lstValue.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.AscRefEMFValueStr));
                                lstValue.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.DescRefEMFValueStr));

                                lstValue.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.AscUUTValueStr));
                                lstValue.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.DescUUTValueStr));

                                lstValue.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.HysterisisErrorStr));

                                lstValue.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.AscReadingErrorStr));
                                lstValue.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.DescReadingErrorStr));

                                // Writes the larger of the ascending and descending reading
                                // errors, with ties going to descending, as in GetData1.
                                lstValue.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.AscReadingError > singleCyclePointData.DescReadingError ? singleCyclePointData.AscReadingErrorStr : singleCyclePointData.DescReadingErrorStr));
                                lstValue.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("M", OneCycleWidthInExcel, j, FirstDataRow + i), singleCyclePointData.AscReadingErrorPercent > singleCyclePointData.DescReadingErrorPencent ? singleCyclePointData.AscReadingErrorPercentStr : singleCyclePointData.DescReadingErrorPercentStr));
                                 
                                // The point verdict is repeated in each cycle block, with pass or
                                // unpass text localized through LanguageHelper.
                                lstValue.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("N", OneCycleWidthInExcel, j, FirstDataRow + i), observableRTDSinglePointData.Passed == true ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                            }
                        }
                    }
                }
            }
            return lstValue;
        }
    }
}
