/*
 * Builds the lists of cell writes that fill a thermocouple-switch certificate template: one for
 * the info sheet and one each for the as-found and as-left data sheets. Each NPOIValue pairs a
 * sheet name, a "column,row" address and a value, and the methods only collect and return these
 * lists. GetUUTInfo_IndexInfoWithChanged stores the instrument's unit display in the static
 * DataUnit, which GetData1 and GetData2 append to their error and tolerance cells, so it must run
 * before them. Both data methods take set-point attributes and deadbands from a clone of
 * CalRecord.TestData.Profile and pair its points with the measured set points by index.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;
using System;
using System.Windows;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.TestData.Process;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using System.Linq;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 热电偶开关数据导出类
    /// </summary>
    public class Pro_TCSwitches_ExportData : ProcessExportDataBase
    {
        /// <summary>
        /// Column span of one measurement cycle, passed with the cycle index to
        /// ExportCellCRToNumHelper.GetTemplateLocationStr when placing columns G to L for cycle j.
        /// </summary>
        public static int OneCycleWidthInExcel = 11;
        /// <summary>
        /// Template row of the first set point; set point i goes to row FirstDataRow + i, so index
        /// 0 lands on row 6 and index 3 on row 9.
        /// </summary>
        public static int FirstDataRow = 6;
        /// <summary>
        /// Static and shared by every instance: set by GetUUTInfo_IndexInfoWithChanged and read by
        /// GetData1 and GetData2, so a data export shows the unit of whichever record last ran that
        /// method, and stays String.Empty if it never ran.
        /// </summary>
        public static string DataUnit = String.Empty;
        /// <summary>
        /// 获取需要修改的模板数据
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<NPOIValue> GetUUTInfo_IndexInfoWithChanged()
        {
            List<NPOIValue> values = new List<NPOIValue>();
            //热电偶开关的自身信息
            TCSwitchesGaugeInfo TCSwich = CalRecord.UUTInfo as TCSwitchesGaugeInfo;
            //导出测试数据是else周期数据单位
            DataUnit = TCSwich.UnitSelected.Display;

            // UUTInfo must be a TCSwitchesGaugeInfo, since its fields are read without a null
            // check; rows 12 to 20 of column D get signal type, upper value, lower value, unit and
            // range text.
            values.Add(new NPOIValue(InfoSheetName, "D,12", TCSwich.TCSignalTypeSeleted));
            values.Add(new NPOIValue(InfoSheetName, "D,14", TCSwich.UpValue));
            values.Add(new NPOIValue(InfoSheetName, "D,16", TCSwich.DownValue));
            values.Add(new NPOIValue(InfoSheetName, "D,18",TCSwich.UnitSelected));
            // Range text is lower~upper in brackets followed by the unit's ToString text, e.g.
            // DownValue 50 and UpValue 150 give (50~150) then the unit.
            values.Add(new NPOIValue(InfoSheetName, "D,20", "(" + TCSwich.DownValue.ToString() + "~" + TCSwich.UpValue.ToString() + ")" + TCSwich.UnitSelected.ToString()));

            // The same five values are written again to rows 36 to 44, a second block of the info
            // sheet.
            values.Add(new NPOIValue(InfoSheetName, "D,36", TCSwich.TCSignalTypeSeleted));
            values.Add(new NPOIValue(InfoSheetName, "D,38", TCSwich.UpValue));
            values.Add(new NPOIValue(InfoSheetName, "D,40", TCSwich.DownValue));
            values.Add(new NPOIValue(InfoSheetName, "D,42", TCSwich.UnitSelected));
            values.Add(new NPOIValue(InfoSheetName, "D,44", "(" + TCSwich.DownValue.ToString() + "~" + TCSwich.UpValue.ToString() + ")" + TCSwich.UnitSelected.ToString()));
            //测试数据
            TCSwitchesCalibrationProfile profile = CalRecord.TestData.Profile.Clone() as TCSwitchesCalibrationProfile;
            // CJC mode and value come from a clone of the test profile, which must be a
            // TCSwitchesCalibrationProfile here because it is read without a null check.
            values.Add(new NPOIValue(InfoSheetName, "D,59", profile.CJCModeSelected.CJCModeStr));

            values.Add(new NPOIValue(InfoSheetName, "D,61", profile.CJCValue.ToString()));

            return values;
        }
        /// <summary>
        /// 获取需要修改的模板数据
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<NPOIValue> GetData1()
        {
            List<NPOIValue> values = new List<NPOIValue>();
            // As-found data; if it is not a Process_TC_Switches_TestData the cast gives null and
            // the method returns an empty list.
            Process_TC_Switches_TestData testData1 = CalRecord.AsFoundData as Process_TC_Switches_TestData;

            TCSwitchesCalibrationProfile profile = CalRecord.TestData.Profile.Clone() as TCSwitchesCalibrationProfile;
            // Points default to an empty collection so that, when the profile cast fails, the K
            // column and the set-point info loop are simply skipped.
            ObservableCollection<CalibrationPointInfo> points = new ObservableCollection<CalibrationPointInfo>();
            if (profile != null)
            {
                points = profile.Points;
            }
            if (testData1 != null)
            {
                ObservableCollection<TCSwitches_SetPointData> processData1 = testData1.SourceProcessData;

                // Summary cells in column B: tolerance text on row 38, max reading error plus unit
                // on row 42, and ± tolerance plus unit on row 44, e.g. tolerance 0.5 with unit
                // text K gives ±0.5K.
                values.Add(new NPOIValue(Data1SheetName, "B," + 38.ToString(), testData1.ToleranceOfBaseStr));

                values.Add(new NPOIValue(Data1SheetName, "B," + 42.ToString(), testData1.MaxReadingErrorStr + DataUnit));
                values.Add(new NPOIValue(Data1SheetName, "B," + 44.ToString(), "±" + testData1.ToleranceOfBase.ToString() + DataUnit));

                // The as-found values are also written to the same three cells of the Data2 sheet;
                // GetData2 targets those cells too with as-left values.
                values.Add(new NPOIValue(Data2SheetName, "B," + 38.ToString(), testData1.ToleranceOfBaseStr));
                values.Add(new NPOIValue(Data2SheetName, "B," + 42.ToString(), testData1.MaxReadingErrorStr + DataUnit));
                values.Add(new NPOIValue(Data2SheetName, "B," + 44.ToString(), "±" + testData1.ToleranceOfBase.ToString() + DataUnit));
                //数据列赋值
                if (processData1 != null && processData1.Count>0)
                {
                    // Sheet row follows position i in SourceProcessData, not SequenceNumber;
                    // columns A and B carry the sequence number and set point.
                    for (int i = 0; i < processData1.Count; i++)
                    {
                        TCSwitches_SetPointData point = processData1[i];
                        values.Add(new NPOIValue(Data1SheetName, "A," + (FirstDataRow + i).ToString(), point.SequenceNumber));
                        values.Add(new NPOIValue(Data1SheetName, "B," + (FirstDataRow + i).ToString(), point.SetPoint));
                        if (point.SetPointDataList.Count > 0)
                        {
                            // One pass per switching cycle: set value, reset value, set-point
                            // error and set/reset difference go to G to J, placed by the helper
                            // from the base column, the cycle width, cycle j and the row.
                            for (int j = 0; j < point.SetPointDataList.Count; j++)
                            {
                                TCSwitches_SingleCyclePointData data = point.SetPointDataList[j];
                                values.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, j, FirstDataRow + i), data.SetValueStr));
                                values.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, j, FirstDataRow + i), data.ResetValueStr));
                                values.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, j, FirstDataRow + i), data.SetPointErrorStr));
                                values.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, j, FirstDataRow + i), data.SetResetDiffValueStr));
                               

                                // Measured set point i is matched with profile point i by
                                // position; when the profile has fewer points, the K cell for that
                                // row is not written.
                                if (points != null && points.Count > i)
                                {
                                    // Each points[i] must be a Pro_SwitchCalibrationPointInfo; any
                                    // other type makes the cast null and throws here. The maximum
                                    // is the larger of |SetPointError − DeadBandMin| and
                                    // |SetPointError − DeadBandMax|.
                                    List<double> ValuesOfAbs = new List<double>() { Math.Abs(data.SetPointError - ((points[i] as Pro_SwitchCalibrationPointInfo).DeadBandMin)), Math.Abs(data.SetPointError - ((points[i] as Pro_SwitchCalibrationPointInfo).DeadBandMax)) };
                                    // Example: SetPointError 0.3, DeadBandMin -0.5 and DeadBandMax
                                    // 1.0 give 0.8 and 0.7, so 0.8 is kept.
                                    double MaxResetError = ValuesOfAbs.Max();
                                    // Rounded as text to the as-found data's reference decimal
                                    // digits.
                                    string MaxResetErrorStr = DecimalDigitsRound.Round(MaxResetError.ToString(), CalRecord.AsFoundData.ReferenceDecimalDigits);
                                    values.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, j, FirstDataRow + i), MaxResetErrorStr));
                                }
                                // Verdict of the whole set point, repeated in each cycle's L cell;
                                // only Passed equal to true writes 合格, any other value writes 不合格.
                                values.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, j, FirstDataRow + i), point.Passed == true ? "合格" : "不合格"));

                            }

                        }
                    }
                }
                
                //设定点信息
                if (points != null && points.Count>0)
                {
                    // Runs over every profile point regardless of how many measured set points
                    // exist, and only when as-found data is present; cycle index 0 places columns
                    // C to F once per row, and each point must be a
                    // Pro_SwitchCalibrationPointInfo.
                    for(int i=0;i<points.Count;i++)
                    {
                        values.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, 0, FirstDataRow + i), (points[i] as Pro_SwitchCalibrationPointInfo).Type));
                        values.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, 0, FirstDataRow + i), (points[i] as Pro_SwitchCalibrationPointInfo).SwitchState));
                        values.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, 0, FirstDataRow + i), (points[i] as Pro_SwitchCalibrationPointInfo).DeadBandMin));
                        values.Add(new NPOIValue(Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, 0, FirstDataRow + i), (points[i] as Pro_SwitchCalibrationPointInfo).DeadBandMax));
                    }
                }
            }
            
            // Empty when there is no as-found data of the expected type.
            return values;
        }
        /// <summary>
        /// 获取需要修改的校准后数据
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<NPOIValue> GetData2()
        {
            List<NPOIValue> values2 = new List<NPOIValue>();
            // As-left counterpart of GetData1, writing only to the Data2 sheet; deadbands still
            // come from the same TestData profile.
            Process_TC_Switches_TestData testData2 = CalRecord.AsLeftData as Process_TC_Switches_TestData;

            TCSwitchesCalibrationProfile profile = CalRecord.TestData.Profile.Clone() as TCSwitchesCalibrationProfile;
            ObservableCollection<CalibrationPointInfo> points = new ObservableCollection<CalibrationPointInfo>();
            if (profile != null)
            {
                points = profile.Points;
            }
            if (testData2 != null)
            {
                ObservableCollection<TCSwitches_SetPointData> processData2 = testData2.SourceProcessData;

                // Same three Data2 cells that GetData1 also fills from the as-found data, here
                // with the as-left values.
                values2.Add(new NPOIValue(Data2SheetName, "B," + 38.ToString(), testData2.ToleranceOfBaseStr));

                values2.Add(new NPOIValue(Data2SheetName, "B," + 42.ToString(), testData2.MaxReadingErrorStr + DataUnit));
                values2.Add(new NPOIValue(Data2SheetName, "B," + 44.ToString(), "±" + testData2.ToleranceOfBase.ToString() + DataUnit));
                //数据列赋值
                if (processData2 != null && processData2.Count > 0)
                {
                    for (int i = 0; i < processData2.Count; i++)
                    {
                        TCSwitches_SetPointData point = processData2[i];
                        // Same row layout as GetData1: position i in SourceProcessData maps to row
                        // FirstDataRow + i.
                        values2.Add(new NPOIValue(Data2SheetName, "A," + (FirstDataRow + i).ToString(), point.SequenceNumber));
                        values2.Add(new NPOIValue(Data2SheetName, "B," + (FirstDataRow + i).ToString(), point.SetPoint));
                        if (point.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < point.SetPointDataList.Count; j++)
                            {
                                TCSwitches_SingleCyclePointData data = point.SetPointDataList[j];
                                values2.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("G", OneCycleWidthInExcel, j, FirstDataRow + i), data.SetValueStr));
                                values2.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("H", OneCycleWidthInExcel, j, FirstDataRow + i), data.ResetValueStr));
                                values2.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("I", OneCycleWidthInExcel, j, FirstDataRow + i), data.SetPointErrorStr));
                                values2.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("J", OneCycleWidthInExcel, j, FirstDataRow + i), data.SetResetDiffValueStr));


                                // Profile point i pairs with measured set point i here as well;
                                // with fewer profile points the K cell is left unwritten.
                                if (points != null && points.Count > i)
                                {
                                    // Same absolute differences as for the
                                    // before-adjustment sheet, using the same profile deadband
                                    // minimum and maximum.
                                    List<double> ValuesOfAbs = new List<double>() { Math.Abs(data.SetPointError - ((points[i] as Pro_SwitchCalibrationPointInfo).DeadBandMin)), Math.Abs(data.SetPointError - ((points[i] as Pro_SwitchCalibrationPointInfo).DeadBandMax)) };
                                    double MaxResetErrorInAbs = ValuesOfAbs.Max();
                                    // Rounded to the as-left data's reference decimal digits,
                                    // which is a separate setting from the as-found one used in
                                    // GetData1.
                                    string MaxResetErrorStr = DecimalDigitsRound.Round(MaxResetErrorInAbs.ToString(), CalRecord.AsLeftData.ReferenceDecimalDigits);
                                    values2.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", OneCycleWidthInExcel, j, FirstDataRow + i), MaxResetErrorStr));
                                }
                                // Only Passed equal to true writes 合格; the set point's verdict
                                // repeats in every cycle's L cell.
                                values2.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("L", OneCycleWidthInExcel, j, FirstDataRow + i), point.Passed == true ? "合格" : "不合格"));

                            }

                        }
                    }
                }

                //设定点信息
                if (points != null && points.Count > 0)
                {
                    // Set-point attributes are written for every profile point in the same C to F
                    // layout as GetData1, only when as-left data is present.
                    for (int i = 0; i < points.Count; i++)
                    {
                        values2.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("C", OneCycleWidthInExcel, 0, FirstDataRow + i), (points[i] as Pro_SwitchCalibrationPointInfo).Type));
                        values2.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("D", OneCycleWidthInExcel, 0, FirstDataRow + i), (points[i] as Pro_SwitchCalibrationPointInfo).SwitchState));
                        values2.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("E", OneCycleWidthInExcel, 0, FirstDataRow + i), (points[i] as Pro_SwitchCalibrationPointInfo).DeadBandMin));
                        values2.Add(new NPOIValue(Data2SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("F", OneCycleWidthInExcel, 0, FirstDataRow + i), (points[i] as Pro_SwitchCalibrationPointInfo).DeadBandMax));
                    }
                }
            }
            // Empty when AsLeftData is not a Process_TC_Switches_TestData.
            return values2;
        }

    }
}
