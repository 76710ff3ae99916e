/*
 * Builds the list of spreadsheet cell writes (sheet, zero-based row, zero-based column, value) for
 * a temperature-field certificate of a calibration furnace. The info-sheet overrides take the base
 * class's cells or an empty list and add the device's traceability data, its technical indicator
 * limits, the test configuration, a localized conclusion and the axial and radial error results.
 * GetData_TestDataInfo walks the set points in order. For each one it calls the reference, axial
 * and radial helpers, and they all append to the same list. Each set point has a block of SPACE
 * rows, so a set point's index picks where its axial and radial tables go.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.SpreadSheet.CertificateTemplate;
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.UUTInfo.Temperature;
using System;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.Device.Interfaces;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 校准炉强制检定温场尺寸
    /// </summary>
    public class JJF1184_2024_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// Row distance between the data blocks of consecutive set points. For set point num, the
        /// axial table starts at row 50 + 80·num and the radial table at row 90 + 80·num, so num =
        /// 2 gives rows 210 and 250.
        /// </summary>
        const int SPACE = 80;

        /// <summary>
        /// Cache for TechnicalIndicator. Once set, it is never reset.
        /// </summary>
        private TemperatureFieldTechnicalIndicator _TechnicalIndicator;
        private TemperatureFieldTechnicalIndicator TechnicalIndicator
        {
            get
            {
                // The search runs only while the cache is null, so a device without a
                // temperature-field indicator is searched again on every access and keeps
                // returning null.
                if (_TechnicalIndicator == null)
                {
                    var uut = CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo;
                    // A missing manager, a null indicator list or an empty one all leave the cache
                    // null and do not throw. Otherwise the first indicator of type
                    // TemperatureFieldTechnicalIndicator is taken, and any later ones are ignored.
                    if (uut.DUTInfo.TechnicalIndicatorManager != null && uut.DUTInfo.TechnicalIndicatorManager.TechnicalIndicators != null && uut.DUTInfo.TechnicalIndicatorManager.TechnicalIndicators.Count > 0)
                    {
                        _TechnicalIndicator = uut.DUTInfo.TechnicalIndicatorManager.TechnicalIndicators.FirstOrDefault(t => t is TemperatureFieldTechnicalIndicator) as TemperatureFieldTechnicalIndicator;
                    }
                }
                return _TechnicalIndicator;
            }
        }

        /// <summary>
        /// 获取通用信息UUTInfo
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            // Starts from the base class's UUT cells and appends traceability and remark fields in
            // column 1 of the info sheet, plus the expanded uncertainty text at row 23.
            List<NPOIValue> data = base.GetInfo_UUTInfo_UUTBaseInfo();
            TemperatureLabDeviceDUTInfo temperatureCalContextReuseDUTInfo = CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo;
            // If the record's UUT info is not TemperatureLabDeviceDUTInfo or has no DUTInfo, only
            // the base cells are returned.
            if (temperatureCalContextReuseDUTInfo != null && temperatureCalContextReuseDUTInfo.DUTInfo != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 35, 1, temperatureCalContextReuseDUTInfo.DUTInfo.SocialPubSTDCertNo));
                data.Add(new NPOIValue(InfoSheetName, 37, 1, temperatureCalContextReuseDUTInfo.DUTInfo.CalIntervalDateStr));
                data.Add(new NPOIValue(InfoSheetName, 39, 1, temperatureCalContextReuseDUTInfo.DUTInfo.DueDate));
                data.Add(new NPOIValue(InfoSheetName, 41, 1, temperatureCalContextReuseDUTInfo.DUTInfo.TraceabilityInstitution));
                data.Add(new NPOIValue(InfoSheetName, 43, 1, temperatureCalContextReuseDUTInfo.DUTInfo.TraceabilityStandard));
                data.Add(new NPOIValue(InfoSheetName, 45, 1, temperatureCalContextReuseDUTInfo.DUTInfo.STDTraceabilityInstitution));
                data.Add(new NPOIValue(InfoSheetName, 47, 1, temperatureCalContextReuseDUTInfo.DUTInfo.STDTraceabilityStandard));
                data.Add(new NPOIValue(InfoSheetName, 49, 1, temperatureCalContextReuseDUTInfo.DUTInfo.Remark));
                data.Add(new NPOIValue(InfoSheetName, 23, 1, temperatureCalContextReuseDUTInfo.DUTInfo.ExtendUncertainty));
            }
            return data;
        }

        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Unlike the neighbouring overrides, this starts from an empty list, so no base index
            // cells are included.
            List<NPOIValue> data = new List<NPOIValue>();
            TemperatureLabDeviceDUTInfo temperatureCalContextReuseDUTInfo = CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo;
            if (temperatureCalContextReuseDUTInfo != null && temperatureCalContextReuseDUTInfo.DUTInfo != null)
            {
                // With no temperature-field indicator, no index cells are written at all,
                // including the uncertainty cells below.
                if (TechnicalIndicator != null)
                {
                    // Joins the range bounds with a tilde, for example a lower value 50 and an
                    // upper value 500 give "50~500". The unit goes into its own cell.
                    string Range = TechnicalIndicator.Range.Lower.Value + "~" + TechnicalIndicator.Range.Upper.Value;
                    data.Add(new NPOIValue(InfoSheetName, 3, 3, Range));
                    data.Add(new NPOIValue(InfoSheetName, 5, 3, TechnicalIndicator.Range.Unit));
                    data.Add(new NPOIValue(InfoSheetName, 7, 3, TechnicalIndicator.AxialUniformity.Value));
                    data.Add(new NPOIValue(InfoSheetName, 9, 3, TechnicalIndicator.RadialUniformity.Value));
                    data.Add(new NPOIValue(InfoSheetName, 11, 3, TechnicalIndicator.Fluctuation.Value));
                    var Unc = temperatureCalContextReuseDUTInfo.DUTInfo.ExtendUncertainty;
                    if (!string.IsNullOrEmpty(Unc))
                    {
                        data.Add(new NPOIValue(InfoSheetName, 13, 3, Unc));
                        // Splits the uncertainty text into label and value pieces. Each unit sign
                        // and every uppercase K becomes "=". For "U=0.5℃,k=2" this gives
                        // "U=0.5=,k=2", then the pieces "U", "0.5", ",k", "2". Row 14 receives
                        // "0.5" and row 15 receives "2". The full text is kept in row 13.
                        string[] aryUnc = Unc.Replace("℃", "=").Replace("℉", "=").Replace("K", "=").Split('=');
                        for (int i = 0; i < aryUnc.Length; i++)
                        {
                            // The U test ignores case and runs first, so a piece containing both a
                            // u and a k feeds only row 14. Every matching piece adds another write
                            // to the same cell.
                            if (aryUnc[i].ToUpper().Contains("U") && (i + 1) < aryUnc.Length)
                            {
                                data.Add(new NPOIValue(InfoSheetName, 14, 3, aryUnc[i + 1]));
                            }
                            else if (aryUnc[i].ToLower().Contains("k") && (i + 1) < aryUnc.Length)
                            {
                                data.Add(new NPOIValue(InfoSheetName, 15, 3, aryUnc[i + 1]));
                            }
                        }
                    }
                }

            }
            return data;
        }

        /// <summary>
        /// 获取通用信息 Info_ConfigInfo
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();
            // Cycles at row 3 comes from the profile before its type is checked, so it is written
            // for any profile type.
            JJF1184_2024_TestData testData = TestData as JJF1184_2024_TestData;

            data.Add(new NPOIValue(InfoSheetName, 3, 15, testData.TestItemOfCalibrationFurnace.CalibrationItemProfile.Cycles));
            CalibrationFurnaceCalibrationItem calibItem = testData.TestItemOfCalibrationFurnace.CalibrationItemProfile as CalibrationFurnaceCalibrationItem;
            // If the profile is not a CalibrationFurnaceCalibrationItem, the axial and radial
            // point counts are skipped and row 11 receives a null balance time through the
            // null-conditional.
            if (calibItem != null)
            {
                // Only enabled test points are counted, so disabled axial or radial points do not
                // show in the configuration totals.
                data.Add(new NPOIValue(InfoSheetName, 5, 15, calibItem.AxialTemperatureFieldTestPoints.Count(t => t.IsEnable)));
                data.Add(new NPOIValue(InfoSheetName, 7, 15, calibItem.RadialTemperatureFieldTestPoints.Count(t => t.IsEnable)));
            }
            // The number of set points, meaning the temperatures the furnace was tested at. These
            // match the blocks that GetData_TestDataInfo lays out.
            data.Add(new NPOIValue(InfoSheetName, 9, 15, testData.TestItemOfCalibrationFurnace.SetPointDatas.Count));
            data.Add(new NPOIValue(InfoSheetName, 11, 15, calibItem?.TemperatureFieldBalanceMinutes));

            return data;
        }

        protected override List<NPOIValue> GetInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion()
        {
            List<NPOIValue> data = new List<NPOIValue>();
            // The conclusion cell always holds a localized text taken from a resource key. No pass
            // or fail verdict is computed here.
            string conclusionStr = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_REFERTOATTACHEDPAGES");
            data.Add(new NPOIValue(InfoSheetName, 59, 13, conclusionStr));
            return data;
        }

        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Appends the axial and radial uniformity error strings to the base result cells, at
            // rows 7 and 9 of column 39. If the test data is of another type, only the base cells
            // come back.
            List<NPOIValue> data = base.GetInfo_CalibrationResultInfo();
            JJF1184_2024_TestData testData = TestData as JJF1184_2024_TestData;
            if (testData != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 7, 39, testData.TestItemOfCalibrationFurnace.TestItemOfAxialUniformity.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, 9, 39, testData.TestItemOfCalibrationFurnace.TestItemOfRadialUniformity.ErrorStr));
            }

            return data;
        }

        #region override
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // After the base cells, rows 2 and 3 hold the axial and radial results: the error
            // string in column 6 and the item's setting text in column 8.
            List<NPOIValue> data = base.GetData_TestDataInfo(testDataBase, sheetName);
            JJF1184_2024_TestData temperatureFieldTestData = testDataBase as JJF1184_2024_TestData;

            data.Add(new NPOIValue(sheetName, 2, 6, temperatureFieldTestData.TestItemOfCalibrationFurnace.TestItemOfAxialUniformity.ErrorStr));
            data.Add(new NPOIValue(sheetName, 2, 8, GetCalItemSettingTxt(temperatureFieldTestData.TestItemOfCalibrationFurnace.TestItemOfAxialUniformity)));

            data.Add(new NPOIValue(sheetName, 3, 6, temperatureFieldTestData.TestItemOfCalibrationFurnace.TestItemOfRadialUniformity.ErrorStr));
            data.Add(new NPOIValue(sheetName, 3, 8, GetCalItemSettingTxt(temperatureFieldTestData.TestItemOfCalibrationFurnace.TestItemOfRadialUniformity)));

            // The loop index is passed as num and sets each set point's block offset. The
            // reference helper ignores num, so every set point adds writes to the same reference
            // cells in rows 15–26.
            for (int i = 0; i < temperatureFieldTestData.TestItemOfCalibrationFurnace.SetPointDatas.Count; i++)
            {
                TemperatureFieldTestSetPointDataBase SPBase = temperatureFieldTestData.TestItemOfCalibrationFurnace.SetPointDatas[i];
                GetData_ReferenceInfo(data, SPBase, sheetName, i);
                GetData_AxialTestPointData(data, SPBase, sheetName, i);
                GetData_RadialTestPointData(data, SPBase, sheetName, i);
            }

            return data;
        }

        /// <summary>
        /// Writes up to three reference devices side by side: the first in column 7, the second in
        /// column 10 and the one held in EReference in column 15. Rows 15–21 hold the identity and
        /// certificate fields.
        /// </summary>
        protected List<NPOIValue> GetData_ReferenceInfo(List<NPOIValue> data, TemperatureFieldTestSetPointDataBase sPBase, string sheetName, int num)
        {
            JJF1184_2024_CalibrationFurnaceSetPointData setPointData = sPBase as JJF1184_2024_CalibrationFurnaceSetPointData;
            // A set point of another type adds nothing and returns the list unchanged.
            if (setPointData == null) return data;
            #region 参考设备1
            // Because of the null-conditional, a missing first reference still adds entries for
            // these cells, each with a null value.
            data.Add(new NPOIValue(sheetName, 15, 7, setPointData.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, 16, 7, setPointData.Reference?.DueDate));
            data.Add(new NPOIValue(sheetName, 17, 7, setPointData.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, 18, 7, setPointData.Reference?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, 19, 7, setPointData.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, 20, 7, setPointData.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, 21, 7, setPointData.Reference?.Model));
            // The fixed-point rows 22–25 are written only when the sensor indicator is an
            // STCTechnicalIndicator. A null Reference makes the whole expression null, the pattern
            // fails, and those rows are skipped.
            if (setPointData.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() is STCTechnicalIndicator stc1)
            {
                data.Add(new NPOIValue(sheetName, 22, 7, stc1.Zinc));
                data.Add(new NPOIValue(sheetName, 23, 7, stc1.Aluminum));
                data.Add(new NPOIValue(sheetName, 24, 7, stc1.Antimony));
                data.Add(new NPOIValue(sheetName, 25, 7, stc1.Copper));
            }
            data.Add(new NPOIValue(sheetName, 26, 7, setPointData.Reference?.ElectricUnitString));

            data.Add(new NPOIValue(sheetName, 15, 10, setPointData.Reference2?.DeviceName));
            data.Add(new NPOIValue(sheetName, 16, 10, setPointData.Reference2?.DueDate));
            data.Add(new NPOIValue(sheetName, 17, 10, setPointData.Reference2?.CertNo));
            data.Add(new NPOIValue(sheetName, 18, 10, setPointData.Reference2?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, 19, 10, setPointData.Reference2?.TempGrade));
            data.Add(new NPOIValue(sheetName, 20, 10, setPointData.Reference2?.DeviceNo));
            data.Add(new NPOIValue(sheetName, 21, 10, setPointData.Reference2?.Model));
            if (setPointData.Reference2?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() is STCTechnicalIndicator stc2)
            {
                data.Add(new NPOIValue(sheetName, 22, 10, stc2.Zinc));
                data.Add(new NPOIValue(sheetName, 23, 10, stc2.Aluminum));
                data.Add(new NPOIValue(sheetName, 24, 10, stc2.Antimony));
                data.Add(new NPOIValue(sheetName, 25, 10, stc2.Copper));
            }
            data.Add(new NPOIValue(sheetName, 26, 10, setPointData.Reference2?.ElectricUnitString));

            // The third device is written only when present. It gets no fixed-point rows and no
            // electric-unit row.
            if (setPointData.EReference != null)
            {
                data.Add(new NPOIValue(sheetName, 15, 15, setPointData.EReference.DeviceName));
                data.Add(new NPOIValue(sheetName, 16, 15, setPointData.EReference.DueDate));
                data.Add(new NPOIValue(sheetName, 17, 15, setPointData.EReference.CertNo));
                data.Add(new NPOIValue(sheetName, 18, 15, setPointData.EReference.TempSensorGraduation));
                data.Add(new NPOIValue(sheetName, 19, 15, setPointData.EReference.TempGrade));
                data.Add(new NPOIValue(sheetName, 20, 15, setPointData.EReference.DeviceNo));
                data.Add(new NPOIValue(sheetName, 21, 15, setPointData.EReference.Model));
            }
            #endregion
            return data;
        }

        protected List<NPOIValue> GetData_AxialTestPointData(List<NPOIValue> data,
          TemperatureFieldTestSetPointDataBase sPBase, string sheetName, int num)
        {
            // The first set point (num 0) starts its axial table at row 50, and num 1 starts at
            // row 130.
            int row = 50 + SPACE * num;// 0开头 （因为每个数据间的距离相同，所以只需找到第一个即可）
            int col = 3;// 0开头
            JJF1184_2024_CalibrationFurnaceSetPointData setPointData = sPBase as JJF1184_2024_CalibrationFurnaceSetPointData;
            // This early return also skips the set-point value and the maximum-value cells written
            // after the loop.
            if (setPointData == null || setPointData.AxialSetPointDatas == null
                || setPointData.AxialSetPointDatas.Count == 0) return data;
            for (int i1 = 0; i1 < setPointData.AxialSetPointDatas.Count; i1++)
            {
                // A point without ascending data writes nothing, but its three-column slot stays
                // reserved, because columns are computed from i1.
                if (setPointData.AxialSetPointDatas[i1].AscSetPointData != null)
                {
                    // Rows 0 and 1 of column 1 receive the first and last axial point labels. They
                    // are written only when that end point has ascending data.
                    if (i1 == 0) data.Add(new NPOIValue(sheetName, 0, 1, setPointData.AxialSetPointDatas[i1].AxialTestPointDisplay));
                    if (i1 == setPointData.AxialSetPointDatas.Count - 1) data.Add(new NPOIValue(sheetName, 1, 1, setPointData.AxialSetPointDatas[i1].AxialTestPointDisplay));
                    // Writes one row per cycle, from row to row + Cycles − 1. The averages row
                    // sits at row + 10, so there is room for up to 10 cycles. RefData and
                    // RefDifference need at least Cycles entries.
                    for (int i = 0; i < setPointData.CalibrationItemProfile.Cycles; i++)
                    {
                        // Point i1 fills three adjacent columns: reference 1, reference 2 and
                        // their difference. For i1 = 2 these are columns 9, 10 and 11.
                        data.Add(new NPOIValue(sheetName, row + i, col + i1 * 3, setPointData.AxialSetPointDatas[i1].AscSetPointData.Ref1.RefData[i].BindingString));
                        data.Add(new NPOIValue(sheetName, row + i, col + 1 + i1 * 3, setPointData.AxialSetPointDatas[i1].AscSetPointData.Ref2.RefData[i].BindingString));
                        data.Add(new NPOIValue(sheetName, row + i, col + 2 + i1 * 3, setPointData.AxialSetPointDatas[i1].AscSetPointData.RefDifference[i].BindingString));
                    }
                    // The point label goes three rows above the first cycle row, at the head of
                    // the point's columns.
                    data.Add(new NPOIValue(sheetName, row - 3, col + i1 * 3, setPointData.AxialSetPointDatas[i1].AxialTestPointDisplay));
                    data.Add(new NPOIValue(sheetName, row + 10, col + i1 * 3, setPointData.AxialSetPointDatas[i1].AscSetPointData.Ref1.RefDataAverageString));
                    data.Add(new NPOIValue(sheetName, row + 10, col + i1 * 3 + 1, setPointData.AxialSetPointDatas[i1].AscSetPointData.Ref2.RefDataAverageString));
                    data.Add(new NPOIValue(sheetName, row + 10, col + i1 * 3 + 2, setPointData.AxialSetPointDatas[i1].AscSetPointData.RefDifferenceAverageString));
                    // Rows row + 11 to row + 14 hold the per-point derived values. Each sits only
                    // in the point's first column.
                    data.Add(new NPOIValue(sheetName, row + 11, col + i1 * 3, setPointData.AxialSetPointDatas[i1].RefDifferenceValueString));
                    data.Add(new NPOIValue(sheetName, row + 12, col + i1 * 3, setPointData.AxialSetPointDatas[i1].ZeroDifferenceValueString));
                    data.Add(new NPOIValue(sheetName, row + 13, col + i1 * 3, setPointData.AxialSetPointDatas[i1].RealTemperatureValueString));
                    data.Add(new NPOIValue(sheetName, row + 14, col + i1 * 3, setPointData.AxialSetPointDatas[i1].NextDifferenceValueString));
                }
            }
            // The averages row also carries the set-point temperature in column 0 and its unit in
            // column 1, to the left of the point columns.
            data.Add(new NPOIValue(sheetName, row + 10, 0, setPointData.TemperatureSetPoint.Value));//平均值
            data.Add(new NPOIValue(sheetName, row + 10, 1, setPointData.TemperatureSetPoint.Unit));//平均值
            // Column 0 of rows row + 12 and row + 14 holds the set point's maximum axial zero
            // deviation and maximum temperature gradient, in line with the per-point rows beside
            // them.
            data.Add(new NPOIValue(sheetName, row + 12, 0, setPointData.MaxAxialZeroDeviationString));//轴向最大零点偏差
            data.Add(new NPOIValue(sheetName, row + 14, 0, setPointData.MaxAxialTemperatureGradientString));//轴向最大温度梯度
            return data;
        }

        protected List<NPOIValue> GetData_RadialTestPointData(List<NPOIValue> data,
        TemperatureFieldTestSetPointDataBase sPBase, string sheetName, int num)
        {
            // The radial table sits 40 rows below the axial one inside the same block, so num = 1
            // starts at row 170.
            int row = (50 + 40) + SPACE * num;// 0开头 （因为每个数据间的距离相同，所以只需找到第一个即可）
            int col = 3;// 0开头
            JJF1184_2024_CalibrationFurnaceSetPointData setPointData = sPBase as JJF1184_2024_CalibrationFurnaceSetPointData;
            if (setPointData == null || setPointData.RadialSetPointDatas == null
                || setPointData.RadialSetPointDatas.Count == 0) return data;
            for (int i1 = 0; i1 < setPointData.RadialSetPointDatas.Count; i1++)
            {
                if (setPointData.RadialSetPointDatas[i1].AscSetPointData != null)
                {
                    // The first and last radial labels go to rows 2 and 3 of column 1, the rows
                    // that also carry the radial result in columns 6 and 8.
                    if (i1 == 0) data.Add(new NPOIValue(sheetName, 2, 1, setPointData.RadialSetPointDatas[i1].RadialTestPointDisplay));
                    if (i1 == setPointData.RadialSetPointDatas.Count - 1) data.Add(new NPOIValue(sheetName, 3, 1, setPointData.RadialSetPointDatas[i1].RadialTestPointDisplay));
                    // Same cycle layout as the axial table: one row per cycle, with three columns
                    // per radial point.
                    for (int i = 0; i < setPointData.CalibrationItemProfile.Cycles; i++)
                    {
                        data.Add(new NPOIValue(sheetName, row + i, col + i1 * 3, setPointData.RadialSetPointDatas[i1].AscSetPointData.Ref1.RefData[i].BindingString));
                        data.Add(new NPOIValue(sheetName, row + i, col + 1 + i1 * 3, setPointData.RadialSetPointDatas[i1].AscSetPointData.Ref2.RefData[i].BindingString));
                        data.Add(new NPOIValue(sheetName, row + i, col + 2 + i1 * 3, setPointData.RadialSetPointDatas[i1].AscSetPointData.RefDifference[i].BindingString));
                    }
                    data.Add(new NPOIValue(sheetName, row - 3, col + i1 * 3, setPointData.RadialSetPointDatas[i1].RadialTestPointDisplay));
                    data.Add(new NPOIValue(sheetName, row + 10, col + i1 * 3, setPointData.RadialSetPointDatas[i1].AscSetPointData.Ref1.RefDataAverageString));
                    data.Add(new NPOIValue(sheetName, row + 10, col + i1 * 3 + 1, setPointData.RadialSetPointDatas[i1].AscSetPointData.Ref2.RefDataAverageString));
                    data.Add(new NPOIValue(sheetName, row + 10, col + i1 * 3 + 2, setPointData.RadialSetPointDatas[i1].AscSetPointData.RefDifferenceAverageString));
                    data.Add(new NPOIValue(sheetName, row + 11, col + i1 * 3, setPointData.RadialSetPointDatas[i1].RefDifferenceValueString));
                    // The radial table has no zero-difference or next-difference rows. Here row +
                    // 12 holds the real temperature, where the axial table puts the zero
                    // difference.
                    data.Add(new NPOIValue(sheetName, row + 12, col + i1 * 3, setPointData.RadialSetPointDatas[i1].RealTemperatureValueString));
                }
            }
            data.Add(new NPOIValue(sheetName, row + 10, 0, setPointData.TemperatureSetPoint.Value));//平均值
            data.Add(new NPOIValue(sheetName, row + 10, 1, setPointData.TemperatureSetPoint.Unit));//平均值
            // Column 0 of row + 12 holds the maximum radial zero deviation. No radial gradient row
            // is written.
            data.Add(new NPOIValue(sheetName, row + 12, 0, setPointData.MaxRadialZeroDeviationString));//径向最大零点偏差
            return data;
        }

        #endregion
    }
}
