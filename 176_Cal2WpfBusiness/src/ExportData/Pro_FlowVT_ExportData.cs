/*
 * Builds the list of cell writes that fill a flow volume totalizer workbook. It covers the info
 * sheet fields taken from the unit-under-test info, one data sheet each for the as-found and
 * as-left data, and the cover result lines. Each method only builds and returns NPOIValue entries,
 * each naming a sheet, a cell and a value. The two data methods share the static layout settings
 * for cycle width, first data row and unit suffix, so they produce the same grid shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel;
using Cal2.DataAccess;
using Cal2.Metro;
using Cal2.DomainModel.Calibration;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.MetrologyBase;
using System.ServiceModel;
using Cal2.ServiceRef;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.UserPlugin;

using Cal2.DomainModel.Calibration.TestData.Process;


using System.Windows;

using System.Collections.ObjectModel;

using System.Data;


namespace Cal2.Wpf.Business.ExportData
{
    public class Pro_FlowVT_ExportData : ProcessExportDataBase , Cal2.Wpf.ModuleBase.ITelveria
    {
        /// <summary>
        /// Number of template columns one measurement cycle occupies. It is passed to the
        /// cell-location helper together with the cycle index, so each cycle's four cells sit apart
        /// from the base columns C to F. Because the field is static, changing it changes the
        /// layout for every export of this type.
        /// </summary>
        public static int OneCycleWidthInExcel = 11;
        /// <summary>
        /// Row of the first set point. Set point i goes to row FirstDataRow + i, so the third set
        /// point (i = 2) lands on row 8.
        /// </summary>
        public static int FirstDataRow = 6;
        /// <summary>
        /// Suffix appended to the maximum error and tolerance texts on both data sheets and on the
        /// cover.
        /// </summary>
        public static string DataUnit = string.Empty;

        #region  Cover

        /// <summary>
        /// Fills the info sheet's pulse frequency and output fields. Both blocks run only when the
        /// test data carries a totalizer profile. Plain cells get raw values, while D16, D40 and
        /// D44 get the same values as text with their unit appended. For example, a K parameter of
        /// 2 with output name L gives "2L/Pulse" in D40.
        /// </summary>
        public override IEnumerable<NPOIValue> GetUUTInfo_IndexInfoWithChanged()
        {
            List<NPOIValue> retList = new List<NPOIValue>();
            // Both casts use as, so another UUT info or profile type yields null; the profile
            // check is what gates the two blocks.
            FLOWVolumeTotalizersGaugeInfo tempUUTInfo = CalRecord.UUTInfo as FLOWVolumeTotalizersGaugeInfo;
            FLOWVolumeTotalizersCalibrationProfile profile = CalRecord.TestData?.Profile as FLOWVolumeTotalizersCalibrationProfile;
            if (profile != null)
            {
                retList.Add(new NPOIValue(InfoSheetName, $"D,12", tempUUTInfo.PulseFrequency));
                retList.Add(new NPOIValue(InfoSheetName, $"D,14", "Hz"));
                retList.Add(new NPOIValue(InfoSheetName, $"D,16", tempUUTInfo.PulseFrequency.ToString()+"Hz"));
            }

            if (profile != null)
            {
                retList.Add(new NPOIValue(InfoSheetName, $"D,36", tempUUTInfo.OutputSeletedItem.Name));
                retList.Add(new NPOIValue(InfoSheetName, $"D,38", tempUUTInfo.KParam));
                retList.Add(new NPOIValue(InfoSheetName, $"D,40", tempUUTInfo.KParam.ToString()+ $"{tempUUTInfo.OutputSeletedItem.Name}/Pulse"));
                retList.Add(new NPOIValue(InfoSheetName, $"D,42", tempUUTInfo.TotalFlow));
                retList.Add(new NPOIValue(InfoSheetName, $"D,44", tempUUTInfo.TotalFlow.ToString()+  tempUUTInfo.OutputSeletedItem.Name));

            }
            return retList;
        }

        /// <summary>
        /// Exports the as-found data. B1 holds the set point count, and the tolerance and maximum
        /// reading error go to B38, B40 and B44. Then each set point gets one row with its sequence
        /// number in A and set point in B, followed by reference value, UUT value, reading error
        /// and pass text for every cycle.
        /// </summary>
        public override IEnumerable<NPOIValue> GetData1()
        {
            List<NPOIValue> retList = new List<NPOIValue>();



            // Only as-found data of the totalizer test data type is exported; anything else goes
            // to the else branch.
            Process_FLOW_VolumeTotalizers_TestData tempCalibrationData = CalRecord.AsFoundData as  Process_FLOW_VolumeTotalizers_TestData;
            if (tempCalibrationData != null)
            {
                ObservableCollection<FLOWVolumeTotalizers_SetPointData> sourceData = tempCalibrationData.SourceProcessData;

                // Set point count. When there is no as-found data of this type, the else branch
                // writes 0 here instead.
                retList.Add(new NPOIValue(Data1SheetName, "B," + 1, sourceData.Count));

                retList.Add(new NPOIValue(Data1SheetName, "B," + 38, tempCalibrationData.ToleranceOfBaseStr));

                retList.Add(new NPOIValue(Data1SheetName, "B," + 40, (tempCalibrationData.MaxReadingErrorStr + DataUnit)));
                
                // The tolerance text is "±" plus the numeric tolerance and DataUnit, so a
                // tolerance of 0.5 gives "±0.5" followed by the unit.
                retList.Add(new NPOIValue(Data1SheetName, "B," + 44, "±" + tempCalibrationData.ToleranceOfBase.ToString() + DataUnit));
                //示值误差范围
                retList.Add(new NPOIValue(Data2SheetName, "B," + 38, tempCalibrationData.ToleranceOfBaseStr));

                retList.Add(new NPOIValue(Data2SheetName, "B," + 40, (tempCalibrationData.MaxReadingErrorStr + DataUnit)));
                retList.Add(new NPOIValue(Data2SheetName, "B," + 44, "±" + tempCalibrationData.ToleranceOfBase.ToString() + DataUnit));

                if (sourceData != null && sourceData.Count > 0)
                {
                    for (int i = 0; i < sourceData.Count; i++)
                    {
                        var processData = sourceData[i];

                        // Row is FirstDataRow + i. With FirstDataRow 6, the first set point writes
                        // A6 and B6.
                        retList.Add(new NPOIValue(Data1SheetName, "A," + (FirstDataRow + i), processData.SequenceNumber));
                        retList.Add(new NPOIValue(Data1SheetName, "B," + (FirstDataRow + i), processData.SetPoint));

                        if (processData.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < processData.SetPointDataList.Count; j++)
                            {
                                FLOWVolumeTotalizers_SingleCyclePointData processSingleData = processData.SetPointDataList[j];
                                // For cycle j of set point i, the helper gets the base column
                                // letter, the cycle width and j to place the cell, on row
                                // FirstDataRow + i.
                                retList.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, j, (FirstDataRow + i)), processSingleData.AscRefValueStr));

                                retList.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, j, (FirstDataRow + i)), processSingleData.AscUUTValueStr));

                                retList.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, j, (FirstDataRow + i)), processSingleData.AscReadingErrorStr));

                                // The pass text comes from the set point's Passed flag, not from
                                // the cycle, so every cycle of one set point shows the same
                                // verdict. Any value other than true shows the not-passed text.
                                retList.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, j, (FirstDataRow + i)), processData.Passed == true ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                            }

                        }
                    }
                }
                
            }
            else
                retList.Add(new NPOIValue(Data1SheetName, "B," + 1, 0));
            return retList;
        }


        /// <summary>
        /// Mirrors GetData1 for the as-left data on the second data sheet, with the same row and
        /// cycle layout. Only the source record and the target sheet differ, and the count cell
        /// gets 0 when there is no as-left data of this type.
        /// </summary>
        public override IEnumerable<NPOIValue> GetData2()
        {
            List<NPOIValue> retList = new List<NPOIValue>();



            Process_FLOW_VolumeTotalizers_TestData tempCalibrationData = CalRecord.AsLeftData as Process_FLOW_VolumeTotalizers_TestData;
            if (tempCalibrationData != null)
            {
                ObservableCollection<FLOWVolumeTotalizers_SetPointData> sourceData = tempCalibrationData.SourceProcessData;

                retList.Add(new NPOIValue(Data2SheetName, "B," + 1, sourceData.Count));

                retList.Add(new NPOIValue(Data2SheetName, "B," + 38, tempCalibrationData.ToleranceOfBaseStr));

                retList.Add(new NPOIValue(Data2SheetName, "B," + 40, (tempCalibrationData.MaxReadingErrorStr + DataUnit)));

                retList.Add(new NPOIValue(Data2SheetName, "B," + 44, "±" + tempCalibrationData.ToleranceOfBase.ToString() + DataUnit));

                if (sourceData != null && sourceData.Count > 0)
                {
                    for (int i = 0; i < sourceData.Count; i++)
                    {
                        var processData = sourceData[i];

                        retList.Add(new NPOIValue(Data2SheetName, "A," + (FirstDataRow + i), processData.SequenceNumber));
                        retList.Add(new NPOIValue(Data2SheetName, "B," + (FirstDataRow + i), processData.SetPoint));

                        if (processData.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < processData.SetPointDataList.Count; j++)
                            {
                                FLOWVolumeTotalizers_SingleCyclePointData processSingleData = processData.SetPointDataList[j];
                                retList.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, j, (FirstDataRow + i)), processSingleData.AscRefValueStr));

                                retList.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, j, (FirstDataRow + i)), processSingleData.AscUUTValueStr));

                                retList.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, j, (FirstDataRow + i)), processSingleData.AscReadingErrorStr));

                                retList.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, j, (FirstDataRow + i)), processData.Passed == true ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                            }

                        }
                    }
                }

            }
            else
                retList.Add(new NPOIValue(Data2SheetName, "B," + 1, 0));
            return retList;
        }

        /// <summary>
        /// Extends the base cover result list with the indicator error and the ± tolerance of the
        /// test data chosen by isAsLeft. When that data is not totalizer test data, the base list
        /// is returned unchanged.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> retList = base.GetCoverResultInfo(isAsLeft);

            // GetTestData picks the as-left or as-found data from isAsLeft, so one method serves
            // both cover sections.
            Process_FLOW_VolumeTotalizers_TestData tempTestData = GetTestData(isAsLeft) as Process_FLOW_VolumeTotalizers_TestData;
            if (tempTestData != null)
            {
                FLOWVolumeTotalizersGaugeInfo tempUUTInfo = CalRecord.UUTInfo as FLOWVolumeTotalizersGaugeInfo;
                retList.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, tempTestData.MaxReadingErrorStr + DataUnit, isAsLeft, null));

                // Built the same way as the data sheet B44 cell: "±", the numeric tolerance, then
                // DataUnit.
                retList.AddRange(GetCoverParamResult(CoverResultItem.TOLERANCE, "±" + tempTestData.ToleranceOfBase.ToString() + DataUnit, isAsLeft, null));
            }

            return retList;
        }
        #endregion
    }
}
