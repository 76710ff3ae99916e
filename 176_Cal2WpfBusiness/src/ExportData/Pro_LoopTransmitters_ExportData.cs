/*
 * Builds the list of spreadsheet cell values that fills the certificate template for a loop
 * sensor/transmitter calibration record. The values come from CalRecord: the unit-under-test input
 * and output ranges, the as-found and as-left set-point test data, and the cover-page results.
 * GetUUTInfo_IndexInfoWithChanged stores the transmitter unit name in the static DataUnit.
 * GetData1, GetData2 and GetCoverResultInfo append DataUnit to their error and tolerance strings,
 * so it must run first, or they carry an empty or stale unit. Each set point fills one sheet row,
 * and each of its cycles is placed by ExportCellCRToNumHelper.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Exporter for loop sensor/transmitter records, implementing ITelveria alongside the process
    /// export base; its three static fields are shared by every instance.
    /// </summary>
    public class Pro_LoopTransmitters_ExportData : ProcessExportDataBase, Cal2.Wpf.ModuleBase.ITelveria
    {
        /// <summary>
        /// Cycle width handed to ExportCellCRToNumHelper with the cycle index, so the helper can
        /// place the block of cells for cycle k beside the earlier cycles; the template's column
        /// layout must match this value.
        /// </summary>
        public static int OneCycleWidthInExcel =13;
        /// <summary>
        /// Sheet row of the first set point; set point i goes to row FirstDataRow + i, so the third
        /// set point (i = 2) lands in row 8.
        /// </summary>
        public static int FirstDataRow = 6;
        /// <summary>
        /// Static and mutable, so its value outlives one export and is shared across instances;
        /// until GetUUTInfo_IndexInfoWithChanged runs it is an empty string, and unit suffixes
        /// appended elsewhere are then blank.
        /// </summary>
        public static string DataUnit = string.Empty;
      /// <summary>
      /// Writes the input and transmitter range details into column D of the info sheet.
      /// CalRecord.UUTInfo must be a LOOPSensorsTransmittersGaugeInfo, because the cast result is
      /// used without a null check.
      /// </summary>
      public override IEnumerable<NPOIValue> GetUUTInfo_IndexInfoWithChanged()
        {
                    List<NPOIValue> tempResult = new List<NPOIValue>();
                    LOOPSensorsTransmittersGaugeInfo tempParam = CalRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo;
                   // Saved before any cell is built, so later data and cover methods can suffix
                   // values with this unit.
                   DataUnit = tempParam.TransMitterUnit.Name;
                    // Rows 12 and 18 both describe the selected input item: the display name here,
                    // the plain name at row 18.
                    tempResult.Add(new NPOIValue(InfoSheetName, "D,12", tempParam.InputSeletedItem.DisplayName));
                    tempResult.Add(new NPOIValue(InfoSheetName, "D,14", tempParam.InputUpValue));
                    tempResult.Add(new NPOIValue(InfoSheetName, "D,16", tempParam.InputDownValue));
                    tempResult.Add(new NPOIValue(InfoSheetName, "D,18", tempParam.InputSeletedItem.Name));
                    // Range text in the form (down~up)name, for example InputDownValue 4,
                    // InputUpValue 20 and name mA give "(4~20)mA"; ToString uses the current
                    // culture for the numbers.
                    tempResult.Add(new NPOIValue(InfoSheetName, "D,20", "(" + tempParam.InputDownValue.ToString() + "~" + tempParam.InputUpValue.ToString() + ")" + tempParam.InputSeletedItem.Name));
                   
                    // The transmitter block mirrors the input block: unit, upper value, lower
                    // value, unit again and the combined range string, at rows 36 to 44.
                    tempResult.Add(new NPOIValue(InfoSheetName, "D,36", tempParam.TransMitterUnit.Name));
                    tempResult.Add(new NPOIValue(InfoSheetName, "D,38", tempParam.TransMitterUpValue));
                    tempResult.Add(new NPOIValue(InfoSheetName, "D,40", tempParam.TransMitterDownValue));
                    tempResult.Add(new NPOIValue(InfoSheetName, "D,42", tempParam.TransMitterUnit.Name));
                    tempResult.Add(new NPOIValue(InfoSheetName, "D,44", "(" + tempParam.TransMitterDownValue.ToString() + "~" + tempParam.TransMitterUpValue.ToString() + ")" + tempParam.TransMitterUnit.Name));
                return tempResult;
            }
        /// <summary>
        /// Fills the first data sheet from the as-found test data. It also writes the as-found
        /// summary to the same four summary cells of the second data sheet that GetData2 fills from
        /// as-left data.
        /// </summary>
        public override IEnumerable<NPOIValue> GetData1()
        {
            List<NPOIValue> tempResult = new List<NPOIValue>();
            Process_LOOP_SensorsTransmitters_TestData tempData = CalRecord.AsFoundData as Process_LOOP_SensorsTransmitters_TestData;
            // Only data of the LOOP test-data type is exported; any other type or a null value
            // takes the else branch.
            if (tempData != null)
            {
                ObservableCollection<LOOPSensorsTransmitters_SetPointData> tempProcessData = tempData.SourceProcessData;
                // Summary cells B38 to B44 hold the tolerance text, the largest hysteresis and
                // reading errors with unit, and the tolerance as a ± value, for example 0.5 with
                // unit kPa gives "±0.5kPa".
                tempResult.Add(new NPOIValue(Data1SheetName, "B," + 38.ToString(), tempData.ToleranceOfBaseStr));
                tempResult.Add(new NPOIValue(Data1SheetName, "B," + 40.ToString(), tempData.MaxHysterisisErrorStr + DataUnit));
                tempResult.Add(new NPOIValue(Data1SheetName, "B," + 42.ToString(), tempData.MaxReadingErrorStr + DataUnit));
                tempResult.Add(new NPOIValue(Data1SheetName, "B," + 44.ToString(), "±" + tempData.ToleranceOfBase.ToString() + DataUnit));
                tempResult.Add(new NPOIValue(Data2SheetName, "B," + 38.ToString(), tempData.ToleranceOfBaseStr));
                tempResult.Add(new NPOIValue(Data2SheetName, "B," + 40.ToString(), tempData.MaxHysterisisErrorStr + DataUnit));
                tempResult.Add(new NPOIValue(Data2SheetName, "B," + 42.ToString(), tempData.MaxReadingErrorStr + DataUnit));
                tempResult.Add(new NPOIValue(Data2SheetName, "B," + 44.ToString(), "±" + tempData.ToleranceOfBase.ToString() + DataUnit));
                // With no set points, only the summary cells are produced.
                if (tempProcessData != null && tempProcessData.Count > 0)
                {
                    for (int i = 0; i < tempProcessData.Count; i++)
                    {
                        LOOPSensorsTransmitters_SetPointData TempSetPointData = tempProcessData[i];
                        // Column A gets the sequence number and column B the set point, both on
                        // the row for index i.
                        tempResult.Add(new NPOIValue(Data1SheetName, "A," + (FirstDataRow + i).ToString(), TempSetPointData.SequenceNumber));
                        tempResult.Add(new NPOIValue(Data1SheetName, "B," + (FirstDataRow + i).ToString(), TempSetPointData.SetPoint));

                        // A set point with no cycles keeps just its sequence number and set point.
                        if (TempSetPointData.SetPointDataList.Count > 0)
                        {
                            for (int k = 0; k < TempSetPointData.SetPointDataList.Count; k++)
                            {
                                LOOPSensorsTransmitters_SingleCyclePointData TempSetPointSingleCycle = TempSetPointData.SetPointDataList[k];
                                // Columns C to N are per-cycle cells; each base letter is resolved
                                // by the helper together with the cycle width, the cycle index k
                                // and the set-point row.
                                tempResult.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.AscRefValueStr));
                                tempResult.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.DescRefValueStr));
                                tempResult.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.AscRefEMFValueStr));
                                tempResult.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.DescRefEMFValueStr));
                                tempResult.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.AscUUTValueStr));
                                tempResult.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.DescUUTValueStr));
                                tempResult.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.HysterisisErrorStr));
                                tempResult.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.AscReadingErrorStr));
                                tempResult.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.DescReadingErrorStr));
                                // Shows whichever reading error is larger in magnitude. Asc -0.3
                                // against Desc 0.2 shows the ascending string, and a tie such as
                                // 0.2 against -0.2 falls to the descending one.
                                tempResult.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, k, FirstDataRow + i), (Math.Abs(TempSetPointSingleCycle.AscReadingError) > Math.Abs(TempSetPointSingleCycle.DescReadingError)) ? TempSetPointSingleCycle.AscReadingErrorStr : TempSetPointSingleCycle.DescReadingErrorStr));
                                // Same larger-magnitude choice for the percentage errors,
                                // comparing the ascending percent with DescReadingErrorPencent.
                                tempResult.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("M", OneCycleWidthInExcel, k, FirstDataRow + i), (Math.Abs(TempSetPointSingleCycle.AscReadingErrorPercent) > Math.Abs(TempSetPointSingleCycle.DescReadingErrorPencent)) ? TempSetPointSingleCycle.AscReadingErrorPercentStr : TempSetPointSingleCycle.DescReadingErrorPercentStr));

                                // A cycle passes only if the ascending, descending and hysteresis
                                // errors are all within the absolute tolerance, with equality
                                // passing. With a tolerance of 0.5, errors of 0.4, 0.5 and 0.6
                                // fail on hysteresis. The check uses the numeric errors, not the
                                // formatted strings.
                                bool isPass = Math.Abs(TempSetPointSingleCycle.AscReadingError) <= Math.Abs(tempData.ToleranceOfBase)
                                  && Math.Abs(TempSetPointSingleCycle.DescReadingError) <= Math.Abs(tempData.ToleranceOfBase)
                                  && Math.Abs(TempSetPointSingleCycle.HysterisisError) <= Math.Abs(tempData.ToleranceOfBase);
                                // The verdict text comes from LanguageHelper, so the cell is
                                // localized rather than a fixed word.
                                tempResult.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("N", OneCycleWidthInExcel, k, FirstDataRow + i), isPass ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                            }


                        }
                    }
                }
            }
            else
            {

                // Without as-found data, the result holds one empty value addressed as "A1" on the
                // first data sheet rather than being empty.
                tempResult.Add(new NPOIValue(Data1SheetName, "A1", string.Empty));
            }
            return tempResult;
        }
        /// <summary>
        /// Fills the second data sheet from the as-left test data, using the same layout,
        /// larger-error choice and pass rule as GetData1.
        /// </summary>
        public override IEnumerable<NPOIValue> GetData2()
        {
            List<NPOIValue> tempResult = new List<NPOIValue>();
            Process_LOOP_SensorsTransmitters_TestData tempData = CalRecord.AsLeftData as Process_LOOP_SensorsTransmitters_TestData;
            if (tempData != null)
            {
                ObservableCollection<LOOPSensorsTransmitters_SetPointData> tempProcessData = tempData.SourceProcessData;
                // Writes the same four cells that GetData1 fills from as-found data, so both lists
                // target B38 to B44 of this sheet.
                tempResult.Add(new NPOIValue(Data2SheetName, "B," + 38.ToString(), tempData.ToleranceOfBaseStr));
                tempResult.Add(new NPOIValue(Data2SheetName, "B," + 40.ToString(), tempData.MaxHysterisisErrorStr + DataUnit));
                tempResult.Add(new NPOIValue(Data2SheetName, "B," + 42.ToString(), tempData.MaxReadingErrorStr + DataUnit));
                tempResult.Add(new NPOIValue(Data2SheetName, "B," + 44.ToString(), "±" + tempData.ToleranceOfBase.ToString() + DataUnit));
                // With no set points, only the summary cells are produced.
                if (tempProcessData != null && tempProcessData.Count > 0)
                {
                    for (int i = 0; i < tempProcessData.Count; i++)
                    {
                        LOOPSensorsTransmitters_SetPointData TempSetPointData = tempProcessData[i];
                        tempResult.Add(new NPOIValue(Data2SheetName, "A," + (FirstDataRow + i).ToString(), TempSetPointData.SequenceNumber));
                        tempResult.Add(new NPOIValue(Data2SheetName, "B," + (FirstDataRow + i).ToString(), TempSetPointData.SetPoint));
                        // A set point with no cycles keeps just its sequence number and set point.
                        if (TempSetPointData.SetPointDataList.Count > 0)
                        {
                            for (int k = 0; k < TempSetPointData.SetPointDataList.Count; k++)
                            {
                                LOOPSensorsTransmitters_SingleCyclePointData TempSetPointSingleCycle = TempSetPointData.SetPointDataList[k];
                                tempResult.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.AscRefValueStr));
                                tempResult.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.DescRefValueStr));
                                tempResult.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.AscRefEMFValueStr));
                                tempResult.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.DescRefEMFValueStr));
                                tempResult.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.AscUUTValueStr));
                                tempResult.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.DescUUTValueStr));
                                tempResult.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.HysterisisErrorStr));
                                tempResult.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.AscReadingErrorStr));
                                tempResult.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, k, FirstDataRow + i), TempSetPointSingleCycle.DescReadingErrorStr));
                                tempResult.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, k, FirstDataRow + i), (Math.Abs(TempSetPointSingleCycle.AscReadingError) > Math.Abs(TempSetPointSingleCycle.DescReadingError)) ? TempSetPointSingleCycle.AscReadingErrorStr : TempSetPointSingleCycle.DescReadingErrorStr));
                                tempResult.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("M", OneCycleWidthInExcel, k, FirstDataRow + i), (Math.Abs(TempSetPointSingleCycle.AscReadingErrorPercent) > Math.Abs(TempSetPointSingleCycle.DescReadingErrorPencent)) ? TempSetPointSingleCycle.AscReadingErrorPercentStr : TempSetPointSingleCycle.DescReadingErrorPercentStr));
                                // Same pass rule as the first sheet: all three error magnitudes
                                // must be at or below the absolute tolerance.
                                bool isPass = Math.Abs(TempSetPointSingleCycle.AscReadingError) <= Math.Abs(tempData.ToleranceOfBase)
                                   && Math.Abs(TempSetPointSingleCycle.DescReadingError) <= Math.Abs(tempData.ToleranceOfBase)
                                   && Math.Abs(TempSetPointSingleCycle.HysterisisError) <= Math.Abs(tempData.ToleranceOfBase);
                                tempResult.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("N", OneCycleWidthInExcel, k, FirstDataRow + i), isPass ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                            }


                        }
                    }
                }
            }

            // Unlike GetData1, a missing or differently typed as-left record yields an empty list.
            return tempResult;
        }


 /// <summary>
 /// Extends the base cover information with the input range string at a numeric cell position of
 /// the cover sheet. It adds nothing when UUTInfo is not the loop gauge type.
 /// </summary>
 protected override List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> GetCoverInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> result = base.GetCoverInfo_UUTInfo_UUTIndexInfo();
            LOOPSensorsTransmittersGaugeInfo tempParam = CalRecord.UUTInfo as LOOPSensorsTransmittersGaugeInfo;
            if (tempParam != null)
            {
                // Same "(down~up)name" format as the info sheet, for example "(4~20)mA".
                result.Add(new NPOIValue(CoverInfoSheetName, 5, 3, "(" + tempParam.InputDownValue.ToString() + "~" + tempParam.InputUpValue.ToString() + ")" + tempParam.InputSeletedItem.Name));
            }

            return result;
        }
  /// <summary>
  /// Adds indicator error, hysteresis error and tolerance results to the base cover results for the
  /// as-found or as-left record. GetTestData picks which record from isAsLeft.
  /// </summary>
  protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> result = base.GetCoverResultInfo(isAsLeft);

            Process_LOOP_SensorsTransmitters_TestData tempData = GetTestData(isAsLeft) as Process_LOOP_SensorsTransmitters_TestData;
            if (tempData != null)
            {
                // Each value gets the DataUnit suffix, so the unit shown depends on
                // GetUUTInfo_IndexInfoWithChanged having run for this record.
                result.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, tempData.MaxReadingErrorStr + DataUnit, isAsLeft));
                result.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, tempData.MaxHysterisisErrorStr + DataUnit, isAsLeft));
                result.AddRange(GetCoverParamResult(CoverResultItem.TOLERANCE, "±" + tempData.ToleranceOfBase.ToString() + DataUnit, isAsLeft));

            }
            // When the chosen test data is not the loop type, only the base results are returned.
            return result;
        }
    }
}
