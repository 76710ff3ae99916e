/*
 * Builds the lists of cell writes that fill a thermocouple-indicator calibration certificate
 * template. Each NPOIValue pairs a sheet name, a "column,row" location and a value. The class is
 * exported through MEF under ProcessExportDataBase, and its three overrides read from the
 * inherited CalRecord: UUT information and the calibration profile go to the info sheet, as-found
 * data to the first data sheet and as-left data to the second. GetUUTInfo_IndexInfoWithChanged
 * stores the selected unit's display text in the static DataUnit, which both data methods append
 * to error values, so it needs to run first; otherwise they use whatever unit the last call
 * stored, which is empty until one has run. Both data methods write one row per set point,
 * starting at FirstDataRow, with one block of columns per measurement cycle.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.Composition;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Exported under the base type, so a MEF container that imports ProcessExportDataBase can
    /// obtain this class through that contract.
    /// </summary>
    [Export(typeof(ProcessExportDataBase))]
    public class Pro_TCIndicator_ExportData : ProcessExportDataBase
    {
        /// <summary>
        /// Column span passed to the location helper for each measurement cycle. Because it is
        /// public and static, changing it moves the cycle blocks in both data sheets for every
        /// instance.
        /// </summary>
        public static int OneCycleWidthInExcel = 11;
        /// <summary>
        /// Row of the first set point. Set point i goes to row FirstDataRow + i, so the third set
        /// point (i = 2) lands on row 8.
        /// </summary>
        public static int FirstDataRow = 6;

        /// <summary>
        /// Static and shared by all instances. GetUUTInfo_IndexInfoWithChanged writes it and
        /// GetData1 and GetData2 read it, so its value comes from the most recent UUT info call.
        /// </summary>
        public static string DataUnit = string.Empty;

        /// <summary>
        /// Get the UUTInfo Index Infomation including changed.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<NPOIValue> GetUUTInfo_IndexInfoWithChanged()
        {
            List<NPOIValue> results = new List<NPOIValue>();

            // The as cast yields null when UUTInfo is another gauge type, and the next line then
            // throws a NullReferenceException. The method relies on the record being a TC
            // indicator.
            var uutInfo = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.Process.TCIndicatorGaugeInfo;
            // Set here before any data method reads it. The data methods append this text directly
            // to error strings with no space, so a max error of "0.3" with display text "°C"
            // becomes "0.3°C".
            DataUnit = uutInfo.UnitSelected.Display;

            //Source
            results.Add(new NPOIValue(
                this.InfoSheetName, "D,12", uutInfo.TCSignalTypeSeleted));
            results.Add(new NPOIValue(
                this.InfoSheetName, "D,14", uutInfo.UpValue));
            results.Add(new NPOIValue(
                this.InfoSheetName, "D,16", uutInfo.DownValue));
            results.Add(new NPOIValue(
                this.InfoSheetName, "D,18", uutInfo.UnitSelected));
            // The range cell is built as (Down~Up) followed by the unit's ToString text. With
            // DownValue 0 and UpValue 1200 it starts with "(0~1200)".
            results.Add(new NPOIValue(
                this.InfoSheetName, "D,20", 
                "(" + uutInfo.DownValue.ToString() + "~" + uutInfo.UpValue.ToString() + ")" + uutInfo.UnitSelected.ToString()));

            //Display
            results.Add(new NPOIValue(
                this.InfoSheetName, "D,36", uutInfo.TCSignalTypeSeleted));
            // Together with the write before it, this display block repeats the source block's
            // signal type, limits, unit and range, two rows apart from row 36 to row 44.
            results.Add(new NPOIValue(
                this.InfoSheetName, "D,38", uutInfo.UpValue));
            results.Add(new NPOIValue(
                this.InfoSheetName, "D,40", uutInfo.DownValue));
            results.Add(new NPOIValue(
                this.InfoSheetName, "D,42", uutInfo.UnitSelected));
            results.Add(new NPOIValue(
                this.InfoSheetName, "D,44",
                "(" + uutInfo.DownValue.ToString() + "~" + uutInfo.UpValue.ToString() + ")" + uutInfo.UnitSelected.ToString()));

            // The profile is read from the result of Clone, cast to the TC indicator profile. As
            // with the UUT info, a different profile type makes profile null and the next line
            // throws.
            var profile = CalRecord.TestData.Profile.Clone() as Cal2.DomainModel.Calibration.Profiles.Process.TCIndicatorCalibrationProfile;
            // The CJC mode text and CJC value go to rows 59 and 61. The value is written as its
            // ToString text rather than as a number.
            results.Add(new NPOIValue(
                InfoSheetName, "D,59", profile.CJCModeSelected.CJCModeStr));
            results.Add(new NPOIValue(
                InfoSheetName, "D,61", profile.CJCValue.ToString()));

            return results;
        }

        /// <summary>
        /// Get data
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<NPOIValue> GetData1()
        {
            List<NPOIValue> results = new List<NPOIValue>();
            // As-found data. If it is missing or of another type, the cast gives null and the
            // method returns an empty list without writing any cells.
            var testData = CalRecord.AsFoundData as Cal2.DomainModel.Calibration.TestData.Process.Process_TC_Indicator_TestData;

            if (testData != null)
            {
                // SourceProcessData holds one entry per set point, and each entry carries its own
                // list of cycle readings.
                var setPointDatas = testData.SourceProcessData;

                // Summary block, rows 38 to 48 in column B: tolerance text, max hysteresis error,
                // max reading error, the tolerance with a ± sign, zero error and full error. Every
                // value except the first is suffixed with DataUnit.
                results.Add(new NPOIValue(
                    Data1SheetName, "B," + 38.ToString(), testData.ToleranceOfBaseStr));
                results.Add(new NPOIValue(
                    Data1SheetName, "B," + 40.ToString(), testData.MaxHysterisisErrorStr + DataUnit));
                results.Add(new NPOIValue(
                    Data1SheetName, "B," + 42.ToString(), testData.MaxReadingErrorStr + DataUnit));
                // Built from the numeric ToleranceOfBase rather than its Str form, so 0.5 with
                // unit text "°C" gives "±0.5°C".
                results.Add(new NPOIValue(
                    Data1SheetName, "B," + 44.ToString(), "±" + testData.ToleranceOfBase.ToString() + DataUnit));
                results.Add(new NPOIValue(
                    Data1SheetName, "B," + 46.ToString(), testData.ZeroErrorStr + DataUnit));
                results.Add(new NPOIValue(
                    Data1SheetName, "B," + 48.ToString(), testData.FullErrorStr + DataUnit));

                // The same as-found summary is also written into the second data sheet. GetData2
                // writes these same Data2 cells from the as-left data, so whichever list is
                // applied later decides their final content.
                results.Add(new NPOIValue(
                    Data2SheetName, "B," + 38.ToString(), testData.ToleranceOfBaseStr));
                results.Add(new NPOIValue(
                    Data2SheetName, "B," + 40.ToString(), testData.MaxHysterisisErrorStr + DataUnit));
                results.Add(new NPOIValue(
                    Data2SheetName, "B," + 42.ToString(), testData.MaxReadingErrorStr + DataUnit));
                results.Add(new NPOIValue(
                    Data2SheetName, "B," + 44.ToString(), "±" + testData.ToleranceOfBase.ToString() + DataUnit));
                results.Add(new NPOIValue(
                    Data2SheetName, "B," + 46.ToString(), testData.ZeroErrorStr + DataUnit));
                results.Add(new NPOIValue(
                    Data2SheetName, "B," + 48.ToString(), testData.FullErrorStr + DataUnit));

                // A null or empty set point list leaves only the summary cells in the result.
                if (setPointDatas != null && setPointDatas.Count > 0)
                {
                    for (int i = 0; i < setPointDatas.Count; i++)
                    {
                        var setPointData = setPointDatas[i];

                        // Columns A and B of the set point's row hold its sequence number and set
                        // point. For i = 0 these are "A,6" and "B,6".
                        results.Add(new NPOIValue(Data1SheetName,
                            "A," + (FirstDataRow + i).ToString(), setPointData.SequenceNumber));
                        results.Add(new NPOIValue(Data1SheetName,
                            "B," + (FirstDataRow + i).ToString(), setPointData.SetPoint));

                        // Each cycle j in the set point's list fills one block of columns, C to L,
                        // on the same row.
                        if (setPointData.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < setPointData.SetPointDataList.Count; j++)
                            {
                                var singleCyclePointData = setPointData.SetPointDataList[j];

                                // The helper receives the base column letter, the cycle width, the
                                // cycle index j and the row, and returns the location string for
                                // that cycle's copy of the column. Every cell of a cycle goes
                                // through it with the same j and row.
                                results.Add(new NPOIValue(Data1SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "C", OneCycleWidthInExcel, j, (FirstDataRow + i)), singleCyclePointData.AscRefValueStr));
                                results.Add(new NPOIValue(Data1SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "D", OneCycleWidthInExcel, j, (FirstDataRow + i)), singleCyclePointData.DescRefValueStr));
                                results.Add(new NPOIValue(Data1SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "E", OneCycleWidthInExcel, j, (FirstDataRow + i)), singleCyclePointData.AscUUTValueStr));
                                results.Add(new NPOIValue(Data1SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "F", OneCycleWidthInExcel, j, (FirstDataRow + i)), singleCyclePointData.DescUUTValueStr));
                                results.Add(new NPOIValue(Data1SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "G", OneCycleWidthInExcel, j, (FirstDataRow + i)), singleCyclePointData.HysterisisErrorStr));
                                results.Add(new NPOIValue(Data1SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "H", OneCycleWidthInExcel, j, (FirstDataRow + i)), singleCyclePointData.AscReadingErrorStr));
                                results.Add(new NPOIValue(Data1SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "I", OneCycleWidthInExcel, j, (FirstDataRow + i)), singleCyclePointData.DescReadingErrorStr));
                                // Column J shows the larger of the ascending and descending
                                // reading errors. The comparison is strict, so on a tie (0.2
                                // against 0.2) the descending text is used.
                                results.Add(new NPOIValue(Data1SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "J", OneCycleWidthInExcel, j, (FirstDataRow + i)),
                                        singleCyclePointData.AscReadingError > singleCyclePointData.DescReadingError ?
                                        singleCyclePointData.AscReadingErrorStr : singleCyclePointData.DescReadingErrorStr));
                                // Column K applies the same rule to the percentage errors, again
                                // using the descending text on a tie.
                                results.Add(new NPOIValue(Data1SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "K", OneCycleWidthInExcel, j, (FirstDataRow + i)),
                                        singleCyclePointData.AscReadingErrorPercent > singleCyclePointData.DescReadingErrorPencent ?
                                        singleCyclePointData.AscReadingErrorPercentStr : singleCyclePointData.DescReadingErrorPercentStr));
                                // The verdict comes from the set point's Passed, not the cycle's,
                                // so every cycle block on that row shows the same localized text.
                                // A null Passed counts as false and shows the unpass string.
                                results.Add(new NPOIValue(Data1SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "L", OneCycleWidthInExcel, j, (FirstDataRow + i)), setPointData.Passed.GetValueOrDefault()
                                        ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS")
                                        : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                            }
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Get data
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<NPOIValue> GetData2()
        {
            List<NPOIValue> results = new List<NPOIValue>();
            // Mirrors GetData1 for the as-left data, except that the summary goes only to the
            // second data sheet. A null or mistyped AsLeftData again gives an empty list.
            var testData = CalRecord.AsLeftData as Cal2.DomainModel.Calibration.TestData.Process.Process_TC_Indicator_TestData;

            if (testData != null)
            {
                var setPointDatas = testData.SourceProcessData;

                // GetData1 also writes these Data2 summary cells, using the as-found data.
                results.Add(new NPOIValue(
                    Data2SheetName, "B," + 38.ToString(), testData.ToleranceOfBaseStr));
                results.Add(new NPOIValue(
                    Data2SheetName, "B," + 40.ToString(), testData.MaxHysterisisErrorStr + DataUnit));
                results.Add(new NPOIValue(
                    Data2SheetName, "B," + 42.ToString(), testData.MaxReadingErrorStr + DataUnit));
                results.Add(new NPOIValue(
                    Data2SheetName, "B," + 44.ToString(), "±" + testData.ToleranceOfBase.ToString() + DataUnit));
                results.Add(new NPOIValue(
                    Data2SheetName, "B," + 46.ToString(), testData.ZeroErrorStr + DataUnit));
                results.Add(new NPOIValue(
                    Data2SheetName, "B," + 48.ToString(), testData.FullErrorStr + DataUnit));

                // The set point table layout matches GetData1: row FirstDataRow + i, columns A and
                // B, then one cycle block per j placed through the location helper.
                if (setPointDatas != null && setPointDatas.Count > 0)
                {
                    for (int i = 0; i < setPointDatas.Count; i++)
                    {
                        var setPointData = setPointDatas[i];

                        results.Add(new NPOIValue(Data2SheetName,
                            "A," + (FirstDataRow + i).ToString(), setPointData.SequenceNumber));
                        results.Add(new NPOIValue(Data2SheetName,
                            "B," + (FirstDataRow + i).ToString(), setPointData.SetPoint));

                        if (setPointData.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < setPointData.SetPointDataList.Count; j++)
                            {
                                var singleCyclePointData = setPointData.SetPointDataList[j];

                                results.Add(new NPOIValue(Data2SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "C", OneCycleWidthInExcel, j, (FirstDataRow + i)), singleCyclePointData.AscRefValueStr));
                                results.Add(new NPOIValue(Data2SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "D", OneCycleWidthInExcel, j, (FirstDataRow + i)), singleCyclePointData.DescRefValueStr));
                                results.Add(new NPOIValue(Data2SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "E", OneCycleWidthInExcel, j, (FirstDataRow + i)), singleCyclePointData.AscUUTValueStr));
                                results.Add(new NPOIValue(Data2SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "F", OneCycleWidthInExcel, j, (FirstDataRow + i)), singleCyclePointData.DescUUTValueStr));
                                results.Add(new NPOIValue(Data2SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "G", OneCycleWidthInExcel, j, (FirstDataRow + i)), singleCyclePointData.HysterisisErrorStr));
                                results.Add(new NPOIValue(Data2SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "H", OneCycleWidthInExcel, j, (FirstDataRow + i)), singleCyclePointData.AscReadingErrorStr));
                                results.Add(new NPOIValue(Data2SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "I", OneCycleWidthInExcel, j, (FirstDataRow + i)), singleCyclePointData.DescReadingErrorStr));
                                // Same tie rule as in GetData1: the comparison is strict, so equal
                                // errors show the descending text.
                                results.Add(new NPOIValue(Data2SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "J", OneCycleWidthInExcel, j, (FirstDataRow + i)),
                                        singleCyclePointData.AscReadingError > singleCyclePointData.DescReadingError ?
                                        singleCyclePointData.AscReadingErrorStr : singleCyclePointData.DescReadingErrorStr));
                                results.Add(new NPOIValue(Data2SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "K", OneCycleWidthInExcel, j, (FirstDataRow + i)),
                                        singleCyclePointData.AscReadingErrorPercent > singleCyclePointData.DescReadingErrorPencent ?
                                        singleCyclePointData.AscReadingErrorPercentStr : singleCyclePointData.DescReadingErrorPercentStr));
                                // The set point's verdict is repeated on every cycle block of its
                                // row, and a null Passed shows the unpass text.
                                results.Add(new NPOIValue(Data2SheetName,
                                    ExportCellCRToNumHelper.GetTemplateLocationStr(
                                        "L", OneCycleWidthInExcel, j, (FirstDataRow + i)), setPointData.Passed.GetValueOrDefault()
                                        ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS")
                                        : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                            }
                        }
                    }
                }
            }

            return results;
        }
    }
}
