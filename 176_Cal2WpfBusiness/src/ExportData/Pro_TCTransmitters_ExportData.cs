/*
 * Builds the list of spreadsheet cell values for a certificate template from one calibration
 * record whose device info and test data are of the process-transmitter types cast to here. Each
 * NPOIValue pairs a sheet name, a "column,row" address and a value.
 * GetUUTInfo_IndexInfoWithChanged fills the info sheet and stores the display unit in the static
 * DataUnit. GetData1 writes the as-found results and GetData2 the as-left results, and both append
 * DataUnit to their summary values, so the info method has to run first for the unit to match the
 * current record. The static fields are shared by every instance of this class.
 */
using Cal2.DomainModel;

using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// The info sheet, data sheet names and CalRecord are inherited; this class only decides which
    /// record field goes into which template cell.
    /// </summary>
    public class Pro_TCTransmitters_ExportData : ProcessExportDataBase
    {
        #region 变量定义
        /// <summary>
        /// 一个循环数据的宽度
        /// </summary>
        public static int OneCycleWidthInExcel = 13;
        /// <summary>
        /// 数据表首行位置
        /// </summary>
        public static int FirstDataRow = 6;

        /// <summary>
        /// 数据单位
        /// </summary>
        public static string DataUnit = string.Empty;
        #endregion 变量定义
        /// <summary>
        /// 获取导出的校准数据.的通用数据
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<NPOIValue> GetUUTInfo_IndexInfoWithChanged()
        {
            List<NPOIValue> Result = new List<NPOIValue>();

            // Assumes the record's device info is a TCTransmittersGaugeInfo; the members read
            // below come only from that type.
            TCTransmittersGaugeInfo tcTrans = CalRecord.UUTInfo as TCTransmittersGaugeInfo;

            // Stored statically for GetData1 and GetData2; until this runs, those methods append
            // whatever unit an earlier export left here.
            DataUnit = tcTrans.UnitSelected.Display;

            //仪表校验参数
            Result.Add(new NPOIValue(InfoSheetName, "D,12", tcTrans.TCSignalTypeSeleted));

            // Upper and lower range values go to rows 14 and 16 of column D, with the unit object
            // itself at row 18.
            Result.Add(new NPOIValue(InfoSheetName, "D,14", tcTrans.UpValue));
            Result.Add(new NPOIValue(InfoSheetName, "D,16", tcTrans.DownValue));

            Result.Add(new NPOIValue(InfoSheetName, "D,18", tcTrans.UnitSelected));
            // Combines the range into one text cell: lower 0, upper 100 gives "(0~100)" followed
            // by the unit's ToString text.
            Result.Add(new NPOIValue(InfoSheetName, "D,20", "(" + tcTrans.DownValue.ToString() + "~" + tcTrans.UpValue.ToString() + ")" + tcTrans.UnitSelected.ToString()));

            //变送器参数
            Result.Add(new NPOIValue(InfoSheetName, "D,38", tcTrans.TransMitterUpValue));

            // Transmitter output range uses the same layout as the input range, 24 rows further
            // down (38 to 44 instead of 14 to 20).
            Result.Add(new NPOIValue(InfoSheetName, "D,40", tcTrans.TransMitterDownValue));
            Result.Add(new NPOIValue(InfoSheetName, "D,42", tcTrans.TransMitterUnit.Name));
            // Same "(lower~upper)unit" pattern, but built with the transmitter unit's Name.
            Result.Add(new NPOIValue(InfoSheetName, "D,44", "(" + tcTrans.TransMitterDownValue.ToString() + "~" + tcTrans.TransMitterUpValue.ToString() + ")" + tcTrans.TransMitterUnit.Name));

            // Cold-junction settings are read from a clone of the test profile, so nothing read
            // here touches the profile held by the record.
            TCTransmittersCalibrationProfile profile = CalRecord.TestData.Profile.Clone() as TCTransmittersCalibrationProfile;

            //过程专用参数
            Result.Add(new NPOIValue(InfoSheetName, "D,59", profile.CJCModeSelected.CJCModeStr));
            // CJC mode and value fill rows 59 and 61.
            Result.Add(new NPOIValue(InfoSheetName, "D,61", profile.CJCValue.ToString()));

            return Result;
        }
        /// <summary>
        /// 校准数据
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<NPOIValue> GetData1()
        {
            // Stays empty when the as-found data is missing or of another type, so the Data1 sheet
            // then gets no values.
            List<NPOIValue> Result = new List<NPOIValue>();

            if ((CalRecord.AsFoundData as Process_TC_Transmitters_TestData) != null)
            {
                Process_TC_Transmitters_TestData asfData = (CalRecord.AsFoundData as Process_TC_Transmitters_TestData);

                ObservableCollection<TCTransmitters_SetPointData> setPointData = asfData.SourceProcessData;
                // Summary block in column B, rows 38 to 44: tolerance text, maximum hysteresis
                // error, maximum reading error, then the tolerance again as "±" + number + unit,
                // e.g. 0.5 and "°C" give "±0.5°C".
                Result.Add(new NPOIValue(Data1SheetName, "B," + (38).ToString(), asfData.ToleranceOfBaseStr));
                Result.Add(new NPOIValue(Data1SheetName, "B," + (40).ToString(), asfData.MaxHysterisisErrorStr + DataUnit));
                Result.Add(new NPOIValue(Data1SheetName, "B," + (42).ToString(), asfData.MaxReadingErrorStr + DataUnit));
                Result.Add(new NPOIValue(Data1SheetName, "B," + (44).ToString(), "±" + asfData.ToleranceOfBase.ToString() + DataUnit));

                // The same as-found summary also goes to the Data2 sheet; GetData2 writes the
                // as-left summary to those same cells, so which one remains depends on the order
                // the values are applied.
                Result.Add(new NPOIValue(Data2SheetName, "B," + (38).ToString(), asfData.ToleranceOfBaseStr));
                Result.Add(new NPOIValue(Data2SheetName, "B," + (40).ToString(), asfData.MaxHysterisisErrorStr + DataUnit));
                Result.Add(new NPOIValue(Data2SheetName, "B," + (42).ToString(), asfData.MaxReadingErrorStr + DataUnit));
                Result.Add(new NPOIValue(Data2SheetName, "B," + (44).ToString(), "±" + asfData.ToleranceOfBase.ToString() + DataUnit));

                // Set point i goes on row FirstDataRow + i, so the first point lands on row 6, the
                // second on row 7.
                int startRow = FirstDataRow;
                if (setPointData != null && setPointData.Count > 0)
                {
                    for (int i = 0; i < setPointData.Count; i++)
                    {
                        var spPoint = setPointData[i];
                        // Column A holds the sequence number and column B the set point; these are
                        // written once per set point, not per cycle.
                        Result.Add(new NPOIValue(Data1SheetName, "A," + (startRow + i).ToString(), spPoint.SequenceNumber));
                        Result.Add(new NPOIValue(Data1SheetName, "B," + (startRow + i).ToString(), spPoint.SetPoint));

                        // A set point with no cycle data keeps only its A and B cells.
                        if (spPoint.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < spPoint.SetPointDataList.Count; j++)
                            {
                                var spdata = spPoint.SetPointDataList[j];

                                // For cycle j the base column letter, the block width 13 and the
                                // row go to the helper, which picks that cycle's cell; one cycle's
                                // block runs from column C to column N.
                                Result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, j, startRow + i), spdata.AscRefValueStr));
                                Result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, j, startRow + i), spdata.DescRefValueStr));

                                Result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, j, startRow + i), spdata.AscRefEMFValueStr));
                                Result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, j, startRow + i), spdata.DescRefEMFValueStr));

                                Result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, j, startRow + i), spdata.AscUUTValueStr));
                                Result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, j, startRow + i), spdata.DescUUTValueStr));

                                Result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, j, startRow + i), spdata.HysterisisErrorStr));

                                Result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, j, startRow + i), spdata.AscReadingErrorStr));
                                Result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, j, startRow + i), spdata.DescReadingErrorStr));
                                // Column L shows the larger of the two reading errors; on a tie
                                // the strict ">" picks the descending text, e.g. 0.2 and 0.2 give
                                // the descending string.
                                Result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, j, startRow + i), (spdata.AscReadingError > spdata.DescReadingError ? spdata.AscReadingErrorStr : spdata.DescReadingErrorStr))); //Prop_ReadingMax
                                // Column M applies the same larger-of rule to the percent errors,
                                // again preferring descending on a tie.
                                Result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("M", OneCycleWidthInExcel, j, startRow + i), (spdata.AscReadingErrorPercent > spdata.DescReadingErrorPencent ? spdata.AscReadingErrorPercentStr : spdata.DescReadingErrorPercentStr))); //Prop_ReadingErrorMaxPercent

                                // The verdict comes from the whole set point, not the cycle, so
                                // every cycle of a point shows the same text; a null Passed counts
                                // as false and shows the not-passed string.
                                Result.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("N", OneCycleWidthInExcel, j, startRow + i), (spPoint.Passed.GetValueOrDefault() ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS"))));
                            }
                        }
                    }
                }
            }
            // Each filled cycle adds twelve values and each set point two more, after the eight
            // summary values.
            return Result;
        }

        /// <summary>
        /// 误差数据
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<NPOIValue> GetData2()
        {
            List<NPOIValue> Result = new List<NPOIValue>();

            // Same layout as GetData1 but sourced from the as-left data and written only to the
            // Data2 sheet; returns an empty list when that data is missing or of another type.
            if ((CalRecord.AsLeftData as Process_TC_Transmitters_TestData) != null)
            {
                Process_TC_Transmitters_TestData asfData = (CalRecord.AsLeftData as Process_TC_Transmitters_TestData);

                ObservableCollection<TCTransmitters_SetPointData> setPointData = asfData.SourceProcessData;
                // Overwrites the Data2 summary cells that GetData1 also writes, with the as-left
                // figures and the shared DataUnit.
                Result.Add(new NPOIValue(Data2SheetName, "B," + (38).ToString(), asfData.ToleranceOfBaseStr));
                Result.Add(new NPOIValue(Data2SheetName, "B," + (40).ToString(), asfData.MaxHysterisisErrorStr + DataUnit));
                Result.Add(new NPOIValue(Data2SheetName, "B," + (42).ToString(), asfData.MaxReadingErrorStr + DataUnit));
                Result.Add(new NPOIValue(Data2SheetName, "B," + (44).ToString(), "±" + asfData.ToleranceOfBase.ToString() + DataUnit));

                // Rows start at FirstDataRow, matching the as-found sheet, so a point's as-found
                // and as-left rows line up.
                int startRow = FirstDataRow;
                if (setPointData != null && setPointData.Count > 0)
                {
                    for (int i = 0; i < setPointData.Count; i++)
                    {
                        var spPoint = setPointData[i];
                        // Sequence number and set point go in columns A and B of the point's row.
                        Result.Add(new NPOIValue(Data2SheetName, "A," + (startRow + i).ToString(), spPoint.SequenceNumber));
                        Result.Add(new NPOIValue(Data2SheetName, "B," + (startRow + i).ToString(), spPoint.SetPoint));
                        if (spPoint.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < spPoint.SetPointDataList.Count; j++)
                            {
                                var spdata = spPoint.SetPointDataList[j];

                                // Columns C to N per cycle follow the same order as in GetData1:
                                // reference values, reference EMF, device readings, hysteresis,
                                // reading errors, maxima and verdict.
                                Result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, j, startRow + i), spdata.AscRefValueStr));
                                Result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, j, startRow + i), spdata.DescRefValueStr));

                                Result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, j, startRow + i), spdata.AscRefEMFValueStr));
                                Result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, j, startRow + i), spdata.DescRefEMFValueStr));

                                Result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, j, startRow + i), spdata.AscUUTValueStr));
                                Result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, j, startRow + i), spdata.DescUUTValueStr));

                                Result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, j, startRow + i), spdata.HysterisisErrorStr));

                                Result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, j, startRow + i), spdata.AscReadingErrorStr));
                                Result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, j, startRow + i), spdata.DescReadingErrorStr));
                                // Larger reading error wins, with the descending value kept on a
                                // tie.
                                Result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, j, startRow + i), (spdata.AscReadingError > spdata.DescReadingError ? spdata.AscReadingErrorStr : spdata.DescReadingErrorStr))); //Prop_ReadingMax
                                Result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("M", OneCycleWidthInExcel, j, startRow + i), (spdata.AscReadingErrorPercent > spdata.DescReadingErrorPencent ? spdata.AscReadingErrorPercentStr : spdata.DescReadingErrorPercentStr))); //Prop_ReadingErrorMaxPercent

                                // Verdict text is localized through LanguageHelper and repeats the
                                // set point's overall result in every cycle.
                                Result.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("N", OneCycleWidthInExcel, j, startRow + i), (spPoint.Passed.GetValueOrDefault() ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS"))));
                            }
                        }
                    }
                }
            }
            // An empty list leaves the Data2 sheet as the template or GetData1 left it.
            return Result;
        }

        #region 构造函数
        /// <summary>
        /// No state is set up here; the values come from the inherited record and the static fields
        /// when the Get methods run.
        /// </summary>
        public Pro_TCTransmitters_ExportData()
            : base()
        {

        }
        #endregion 构造函数
    }
}
