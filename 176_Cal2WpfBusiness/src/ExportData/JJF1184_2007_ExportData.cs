/*
 * Builds the cell list for a temperature calibration-furnace certificate workbook. Each method
 * returns NPOIValue entries, each holding a sheet name, row, column and value, which a caller
 * writes into the spreadsheet template. The info-sheet overrides either extend the base class list
 * (base info, calibration result) or start a new one (index, config, conclusion). They read the
 * device through CalRecord.UUTInfo and the measurements through TestData. GetData_TestDataInfo
 * fills the test-data sheet: it walks every set point and passes the same list and the set point's
 * index to the reference, axial and radial helpers, which append to it in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo.Temperature;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.ExportData
{
    public class JJF1184_2007_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// Row stride between consecutive set-point blocks on the test-data sheet. Set point num
        /// starts its axial block at row 50 + 80·num and its radial block at row 90 + 80·num, so
        /// set point 1 uses rows 130 and 170.
        /// </summary>
        private const int SPACE = 80;

        /// <summary>
        /// Cache for TechnicalIndicator; it is filled on first successful lookup and never cleared
        /// for the life of this exporter.
        /// </summary>
        TemperatureFieldTechnicalIndicator _TechnicalIndicator;
        TemperatureFieldTechnicalIndicator TechnicalIndicator
        {
            get
            {
                // Lookup is retried on every access while nothing matching has been found, because
                // a miss leaves the field null.
                if (_TechnicalIndicator == null)
                {
                    var uut = (CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo);
                    // The manager, its list and a non-empty count are all checked first, so a
                    // device without indicators simply yields null.
                    if (uut.DUTInfo.TechnicalIndicatorManager != null && uut.DUTInfo.TechnicalIndicatorManager.TechnicalIndicators != null &&
                        uut.DUTInfo.TechnicalIndicatorManager.TechnicalIndicators.Count > 0)
                    {
                        // Takes the first indicator of the temperature-field type and ignores any
                        // others. FirstOrDefault plus the as cast both yield null when none
                        // matches.
                        _TechnicalIndicator = uut.DUTInfo.TechnicalIndicatorManager.TechnicalIndicators.FirstOrDefault(t => t is TemperatureFieldTechnicalIndicator) as TemperatureFieldTechnicalIndicator;
                    }
                }

                return _TechnicalIndicator;
            }
        }

        /// <summary>
        /// Appends device certificate, interval, due date, traceability and remark cells to the
        /// base class's entries. The new values sit in column 1 on every second row from 35 to 49.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            // Starts from the base list so the inherited base-info cells are kept; the additions
            // below only extend it.
            List<NPOIValue> data = base.GetInfo_UUTInfo_UUTBaseInfo();
            var uut = (CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo);
            // When the record is not a TemperatureLabDeviceDUTInfo, the base entries are returned
            // unchanged.
            if (uut != null && uut.DUTInfo != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 35, 1, uut.DUTInfo.SocialPubSTDCertNo));
                data.Add(new NPOIValue(InfoSheetName, 37, 1, uut.DUTInfo.CalIntervalDateStr));
                data.Add(new NPOIValue(InfoSheetName, 39, 1, uut.DUTInfo.DueDate));
                data.Add(new NPOIValue(InfoSheetName, 41, 1, uut.DUTInfo.TraceabilityInstitution));
                data.Add(new NPOIValue(InfoSheetName, 43, 1, uut.DUTInfo.TraceabilityStandard));
                data.Add(new NPOIValue(InfoSheetName, 45, 1, uut.DUTInfo.STDTraceabilityInstitution));
                data.Add(new NPOIValue(InfoSheetName, 47, 1, uut.DUTInfo.STDTraceabilityStandard));
                data.Add(new NPOIValue(InfoSheetName, 49, 1, uut.DUTInfo.Remark));
            }

            return data;
        }
        /// <summary>
        /// Fills the index cells in column 3 (rows 3 to 11) from the cached temperature-field
        /// indicator. Unlike the base-info override, this starts from an empty list rather than the
        /// base entries.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();
            var uut = (CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo);
            if (uut != null && uut.DUTInfo != null)
            {
                // With no temperature-field indicator on the device, the index area is left empty
                // and an empty list is returned.
                if (TechnicalIndicator != null)
                {
                    // Range is written as "lower~upper" from the raw values, e.g. lower 50 and
                    // upper 1200 give "50~1200". The unit goes in its own cell two rows down.
                    string rangString = TechnicalIndicator.Range.Lower.Value.ToString() + "~" + TechnicalIndicator.Range.Upper.Value.ToString();
                    data.Add(new NPOIValue(InfoSheetName, 3, 3, rangString));
                    data.Add(new NPOIValue(InfoSheetName, 5, 3, TechnicalIndicator.Range.Unit));
                    data.Add(new NPOIValue(InfoSheetName, 7, 3, TechnicalIndicator.AxialUniformity.Value));
                    data.Add(new NPOIValue(InfoSheetName, 9, 3, TechnicalIndicator.RadialUniformity.Value));
                    data.Add(new NPOIValue(InfoSheetName, 11, 3, TechnicalIndicator.Fluctuation.Value));
                }
            }

            return data;
        }

        #region 配置信息

        /// <summary>
        /// Writes the test configuration into column 15: cycle count (row 3), enabled axial and
        /// radial point counts (rows 5 and 7) and number of set points (row 9).
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();
            // The cast result is dereferenced without a check, so this method expects TestData to
            // be a JJF1184_2007_TestData.
            var testData = TestData as JJF1184_2007_TestData;
            data.Add(new NPOIValue(InfoSheetName, 3, 15, testData.TestItemOfCalibrationFurnace.CalibrationItemProfile.Cycles));
            // The enabled-point counts only apply when the profile is a
            // CalibrationFurnaceCalibrationItem. For any other profile, rows 5 and 7 are not
            // written.
            var JJF1187CalibrationFurnaceCalibrationItem = testData.TestItemOfCalibrationFurnace.CalibrationItemProfile as CalibrationFurnaceCalibrationItem;
            if (JJF1187CalibrationFurnaceCalibrationItem != null)
            {
                // Counts only points with IsEnable set, so disabled points in the profile do not
                // raise the figure.
                data.Add(new NPOIValue(InfoSheetName, 5, 15, JJF1187CalibrationFurnaceCalibrationItem.AxialTemperatureFieldTestPoints.Count(t => t.IsEnable)));
                data.Add(new NPOIValue(InfoSheetName, 7, 15, JJF1187CalibrationFurnaceCalibrationItem.RadialTemperatureFieldTestPoints.Count(t => t.IsEnable)));
            }
            // Counts every set-point data entry, which is also the number of blocks
            // GetData_TestDataInfo lays out.
            data.Add(new NPOIValue(InfoSheetName, 9, 15, testData.TestItemOfCalibrationFurnace.SetPointDatas.Count));

            return data;
        }

        #endregion

        #region 标准装置信息

        /// <summary>
        /// Places a single localized remark, looked up by resource key, at row 59, column 13 of the
        /// info sheet.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion()
        {
            List<NPOIValue> data = new List<NPOIValue>();
            string remark = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_REFERTOATTACHEDPAGES");
            data.Add(new NPOIValue(InfoSheetName, 59, 13, remark));

            return data;
        }

        #endregion

        #region 校验结果

        /// <summary>
        /// Adds the axial and radial uniformity error strings, in column 39 at rows 7 and 9, to the
        /// base class's result entries.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> data = base.GetInfo_CalibrationResultInfo();
            var testData = TestData as JJF1184_2007_TestData;
            // For other test-data types only the inherited result cells are exported.
            if (testData != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 7, 39, testData.TestItemOfCalibrationFurnace.TestItemOfAxialUniformity.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, 9, 39, testData.TestItemOfCalibrationFurnace.TestItemOfRadialUniformity.ErrorStr));
            }

            return data;
        }
        #endregion

        /// <summary>
        /// Test-data sheet builder. Rows 2 and 3 carry the axial and radial uniformity results:
        /// error text in column 6 and the calibration-item setting text in column 8. Then each set
        /// point's reference, axial and radial blocks are appended.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> data = base.GetData_TestDataInfo(testDataBase, sheetName);
            // Unlike GetInfo_CalibrationResultInfo, this cast is used without a null check, so
            // testDataBase must be a JJF1184_2007_TestData here.
            var JJF1187TestData = testDataBase as JJF1184_2007_TestData;
            data.Add(new NPOIValue(sheetName, 2, 6, JJF1187TestData.TestItemOfCalibrationFurnace.TestItemOfAxialUniformity.ErrorStr));
            data.Add(new NPOIValue(sheetName, 2, 8, GetCalItemSettingTxt(JJF1187TestData.TestItemOfCalibrationFurnace.TestItemOfAxialUniformity)));
            data.Add(new NPOIValue(sheetName, 3, 6, JJF1187TestData.TestItemOfCalibrationFurnace.TestItemOfRadialUniformity.ErrorStr));
            data.Add(new NPOIValue(sheetName, 3, 8, GetCalItemSettingTxt(JJF1187TestData.TestItemOfCalibrationFurnace.TestItemOfRadialUniformity)));
            // The loop index is passed down as num; it is what shifts each set point's axial and
            // radial rows by SPACE.
            for (int i = 0; i < JJF1187TestData.TestItemOfCalibrationFurnace.SetPointDatas.Count; i++)
            {
                var setPointData = JJF1187TestData.TestItemOfCalibrationFurnace.SetPointDatas[i];

                // The helpers add to data directly. Their returned list is the same instance,
                // which is why the return values can be ignored.
                GetData_ReferenceInfo(data, setPointData, sheetName, i);
                GetData_AxialTestPointData(data, setPointData, sheetName, i);
                GetData_RadialTestPointData(data, setPointData, sheetName, i);
            }

            return data;
        }

        /// <summary>
        /// Writes the two reference sensors' details side by side: the first in column 7 and the
        /// second in column 10, rows 15 to 25. An optional third device number goes to row 15,
        /// column 15. These cell positions do not depend on num.
        /// </summary>
        protected List<NPOIValue> GetData_ReferenceInfo(List<NPOIValue> data, TemperatureFieldTestSetPointDataBase sPBase, string sheetName, int num)
        {
            var JJF1187SetPointData = sPBase as CalibrationFurnaceSetPointData;
            // Set points of any other type contribute nothing to the reference area.
            if (JJF1187SetPointData == null) return data;

            data.Add(new NPOIValue(sheetName, 15, 7, JJF1187SetPointData.ReferenceID));
            // The null-conditional reads mean a missing reference still produces entries, with
            // null values, for rows 16 to 20 and 25. Only the ID row always comes from the set
            // point itself.
            data.Add(new NPOIValue(sheetName, 16, 7, JJF1187SetPointData.Reference?.DueDate));
            data.Add(new NPOIValue(sheetName, 17, 7, JJF1187SetPointData.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, 18, 7, JJF1187SetPointData.Reference?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, 19, 7, JJF1187SetPointData.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, 20, 7, JJF1187SetPointData.Reference?.DeviceNo));
            // The null-conditional also covers the manager call: with no reference, tech is null.
            // Rows 21 to 24 are written only when the sensor indicator is an
            // STCTechnicalIndicator.
            STCTechnicalIndicator tech = JJF1187SetPointData.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as STCTechnicalIndicator;
            if (tech != null)
            {
                data.Add(new NPOIValue(sheetName, 21, 7, tech.Zinc));
                data.Add(new NPOIValue(sheetName, 22, 7, tech.Aluminum));
                data.Add(new NPOIValue(sheetName, 23, 7, tech.Antimony));
                data.Add(new NPOIValue(sheetName, 24, 7, tech.Copper));
            }
            data.Add(new NPOIValue(sheetName, 25, 7, JJF1187SetPointData.Reference?.ElectricUnitString));

            // The second reference mirrors the first cell-for-cell, three columns to the right.
            data.Add(new NPOIValue(sheetName, 15, 10, JJF1187SetPointData.ReferenceID2));
            data.Add(new NPOIValue(sheetName, 16, 10, JJF1187SetPointData.Reference2?.DueDate));
            data.Add(new NPOIValue(sheetName, 17, 10, JJF1187SetPointData.Reference2?.CertNo));
            data.Add(new NPOIValue(sheetName, 18, 10, JJF1187SetPointData.Reference2?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, 19, 10, JJF1187SetPointData.Reference2?.TempGrade));
            data.Add(new NPOIValue(sheetName, 20, 10, JJF1187SetPointData.Reference2?.DeviceNo));
            STCTechnicalIndicator tech2 = JJF1187SetPointData.Reference2?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as STCTechnicalIndicator;
            if (tech2 != null)
            {
                data.Add(new NPOIValue(sheetName, 21, 10, tech2.Zinc));
                data.Add(new NPOIValue(sheetName, 22, 10, tech2.Aluminum));
                data.Add(new NPOIValue(sheetName, 23, 10, tech2.Antimony));
                data.Add(new NPOIValue(sheetName, 24, 10, tech2.Copper));
            }
            data.Add(new NPOIValue(sheetName, 25, 10, JJF1187SetPointData.Reference2?.ElectricUnitString));

            // This device appears only when present; nothing is written to row 15, column 15
            // otherwise.
            if (JJF1187SetPointData.EReference != null)
            {
                data.Add(new NPOIValue(sheetName, 15, 15, JJF1187SetPointData.EReference.DeviceNo));
            }

            return data;
        }

        /// <summary>
        /// Lays out one set point's axial measurements. Each test point owns six adjacent columns:
        /// ascending difference, ref1 and ref2, then the same three for descending. One row per
        /// cycle is followed by average and summary rows.
        /// </summary>
        protected List<NPOIValue> GetData_AxialTestPointData(List<NPOIValue> data, TemperatureFieldTestSetPointDataBase sPBase, string sheetName, int num)
        {
            // Example: num 2 gives rowStart 210, so cycle 0 lands on row 210, the averages on row
            // 220 and the summaries on rows 221 to 223.
            int rowStart = 50 + SPACE * num;
            int colStart = 3;
            var JJF1187SetPointData = sPBase as JJF1184_CalibrationFurnaceSetPointData;
            // If no axial data exists, the method returns before the set-point value, unit and
            // maximum deviation cells are written as well.
            if (JJF1187SetPointData == null || JJF1187SetPointData.AxialSetPointDatas == null || JJF1187SetPointData.AxialSetPointDatas.Count == 0) return data;

            // Columns come from each entry's AxialTestPoint, not from its list position j. Two
            // entries with the same AxialTestPoint therefore write to the same cells.
            for (int j = 0; j < JJF1187SetPointData.AxialSetPointDatas.Count; j++)
            {
                // Cycle rows run from rowStart to rowStart + Cycles − 1. They stay clear of the
                // average row at rowStart + 10 only while Cycles is at most 10. RefDifference and
                // both RefData lists must hold at least Cycles entries.
                for (int i = 0; i < JJF1187SetPointData.CalibrationItemProfile.Cycles; i++)
                {
                    if (JJF1187SetPointData.AxialSetPointDatas[j].AscSetPointData != null)
                    {
                        // Column base is 3 + (AxialTestPoint + 5) × 6. For example, AxialTestPoint
                        // −5 maps to columns 3–8, 0 maps to columns 33–38 and 1 maps to columns
                        // 39–44.
                        data.Add(new NPOIValue(sheetName, rowStart + i, colStart + (JJF1187SetPointData.AxialSetPointDatas[j].AxialTestPoint + 5) * 6, JJF1187SetPointData.AxialSetPointDatas[j].AscSetPointData.RefDifference[i].BindingString));
                        data.Add(new NPOIValue(sheetName, rowStart + i, colStart + 1 + (JJF1187SetPointData.AxialSetPointDatas[j].AxialTestPoint + 5) * 6, JJF1187SetPointData.AxialSetPointDatas[j].AscSetPointData.Ref1.RefData[i].BindingString));
                        data.Add(new NPOIValue(sheetName, rowStart + i, colStart + 2 + (JJF1187SetPointData.AxialSetPointDatas[j].AxialTestPoint + 5) * 6, JJF1187SetPointData.AxialSetPointDatas[j].AscSetPointData.Ref2.RefData[i].BindingString));
                    }
                    // Ascending and descending halves are checked separately, so a point with only
                    // one direction leaves the other three columns blank.
                    if (JJF1187SetPointData.AxialSetPointDatas[j].DescSetPointData != null)
                    {
                        data.Add(new NPOIValue(sheetName, rowStart + i, colStart + 3 + (JJF1187SetPointData.AxialSetPointDatas[j].AxialTestPoint + 5) * 6, JJF1187SetPointData.AxialSetPointDatas[j].DescSetPointData.RefDifference[i].BindingString));
                        data.Add(new NPOIValue(sheetName, rowStart + i, colStart + 4 + (JJF1187SetPointData.AxialSetPointDatas[j].AxialTestPoint + 5) * 6, JJF1187SetPointData.AxialSetPointDatas[j].DescSetPointData.Ref1.RefData[i].BindingString));
                        data.Add(new NPOIValue(sheetName, rowStart + i, colStart + 5 + (JJF1187SetPointData.AxialSetPointDatas[j].AxialTestPoint + 5) * 6, JJF1187SetPointData.AxialSetPointDatas[j].DescSetPointData.Ref2.RefData[i].BindingString));
                    }
                }

                // Averages for each direction share row rowStart + 10, in the same column order as
                // the per-cycle values above.
                if (JJF1187SetPointData.AxialSetPointDatas[j].AscSetPointData != null)
                {
                    data.Add(new NPOIValue(sheetName, rowStart + 10, colStart + (JJF1187SetPointData.AxialSetPointDatas[j].AxialTestPoint + 5) * 6, JJF1187SetPointData.AxialSetPointDatas[j].AscSetPointData.RefDifferenceAverageString));
                    data.Add(new NPOIValue(sheetName, rowStart + 10, colStart + (JJF1187SetPointData.AxialSetPointDatas[j].AxialTestPoint + 5) * 6 + 1, JJF1187SetPointData.AxialSetPointDatas[j].AscSetPointData.Ref1.RefDataAverageString));
                    data.Add(new NPOIValue(sheetName, rowStart + 10, colStart + (JJF1187SetPointData.AxialSetPointDatas[j].AxialTestPoint + 5) * 6 + 2, JJF1187SetPointData.AxialSetPointDatas[j].AscSetPointData.Ref2.RefDataAverageString));
                }
                if (JJF1187SetPointData.AxialSetPointDatas[j].DescSetPointData != null)
                {
                    data.Add(new NPOIValue(sheetName, rowStart + 10, colStart + (JJF1187SetPointData.AxialSetPointDatas[j].AxialTestPoint + 5) * 6 + 3, JJF1187SetPointData.AxialSetPointDatas[j].DescSetPointData.RefDifferenceAverageString));
                    data.Add(new NPOIValue(sheetName, rowStart + 10, colStart + (JJF1187SetPointData.AxialSetPointDatas[j].AxialTestPoint + 5) * 6 + 4, JJF1187SetPointData.AxialSetPointDatas[j].DescSetPointData.Ref1.RefDataAverageString));
                    data.Add(new NPOIValue(sheetName, rowStart + 10, colStart + (JJF1187SetPointData.AxialSetPointDatas[j].AxialTestPoint + 5) * 6 + 5, JJF1187SetPointData.AxialSetPointDatas[j].DescSetPointData.Ref2.RefDataAverageString));
                }

                // Summary rows 11 to 13 below rowStart hold the reference difference, zero
                // difference and real temperature. Each is written only in the point's first
                // column and regardless of which directions exist.
                data.Add(new NPOIValue(sheetName, rowStart + 11, colStart + (JJF1187SetPointData.AxialSetPointDatas[j].AxialTestPoint + 5) * 6, JJF1187SetPointData.AxialSetPointDatas[j].RefDifferenceValueString));
                data.Add(new NPOIValue(sheetName, rowStart + 12, colStart + (JJF1187SetPointData.AxialSetPointDatas[j].AxialTestPoint + 5) * 6, JJF1187SetPointData.AxialSetPointDatas[j].ZeroDifferenceValueString));
                data.Add(new NPOIValue(sheetName, rowStart + 13, colStart + (JJF1187SetPointData.AxialSetPointDatas[j].AxialTestPoint + 5) * 6, JJF1187SetPointData.AxialSetPointDatas[j].RealTemperatureValueString));
            }

            // Columns 0 and 1 of the average row carry the set-point value and unit. The maximum
            // axial zero deviation sits two rows down in column 0.
            data.Add(new NPOIValue(sheetName, rowStart + 10, 0, JJF1187SetPointData.TemperatureSetPoint.Value));
            data.Add(new NPOIValue(sheetName, rowStart + 10, 1, JJF1187SetPointData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, rowStart + 12, 0, JJF1187SetPointData.MaxAxialZeroDeviationString));

            return data;
        }

        /// <summary>
        /// Same layout as the axial block, 40 rows further down. Here columns follow the entry's
        /// position j in RadialSetPointDatas rather than a stored test-point number.
        /// </summary>
        protected List<NPOIValue> GetData_RadialTestPointData(List<NPOIValue> data, TemperatureFieldTestSetPointDataBase sPBase, string sheetName, int num)
        {
            // With SPACE at 80, set point 0's radial block starts at row 90 and set point 1's at
            // row 170, 40 rows after that set point's axial block.
            int rowStart = 90 + SPACE * num;
            int colStart = 3;
            var JJF1187SetPointData = sPBase as JJF1184_CalibrationFurnaceSetPointData;
            // As with the axial block, an empty radial list skips the set-point value, unit and
            // maximum radial deviation cells too.
            if (JJF1187SetPointData == null || JJF1187SetPointData.RadialSetPointDatas == null || JJF1187SetPointData.RadialSetPointDatas.Count == 0) return data;

            for (int j = 0; j < JJF1187SetPointData.RadialSetPointDatas.Count; j++)
            {
                // Cycle rows occupy rowStart to rowStart + Cycles − 1, and the difference and
                // reference lists must have at least Cycles entries.
                for (int i = 0; i < JJF1187SetPointData.CalibrationItemProfile.Cycles; i++)
                {
                    if (JJF1187SetPointData.RadialSetPointDatas[j].AscSetPointData != null)
                    {
                        // Column base is 3 + j × 6: the first radial entry uses columns 3–8 and
                        // the second uses columns 9–14.
                        data.Add(new NPOIValue(sheetName, rowStart + i, colStart + j * 6, JJF1187SetPointData.RadialSetPointDatas[j].AscSetPointData.RefDifference[i].BindingString));
                        data.Add(new NPOIValue(sheetName, rowStart + i, colStart + 1 + j * 6, JJF1187SetPointData.RadialSetPointDatas[j].AscSetPointData.Ref1.RefData[i].BindingString));
                        data.Add(new NPOIValue(sheetName, rowStart + i, colStart + 2 + j * 6, JJF1187SetPointData.RadialSetPointDatas[j].AscSetPointData.Ref2.RefData[i].BindingString));
                    }
                    if (JJF1187SetPointData.RadialSetPointDatas[j].DescSetPointData != null)
                    {
                        data.Add(new NPOIValue(sheetName, rowStart + i, colStart + 3 + j * 6, JJF1187SetPointData.RadialSetPointDatas[j].DescSetPointData.RefDifference[i].BindingString));
                        data.Add(new NPOIValue(sheetName, rowStart + i, colStart + 4 + j * 6, JJF1187SetPointData.RadialSetPointDatas[j].DescSetPointData.Ref1.RefData[i].BindingString));
                        data.Add(new NPOIValue(sheetName, rowStart + i, colStart + 5 + j * 6, JJF1187SetPointData.RadialSetPointDatas[j].DescSetPointData.Ref2.RefData[i].BindingString));
                    }
                }

                // Averages go on row rowStart + 10, one per existing direction, with the same
                // six-column order as the cycle rows.
                if (JJF1187SetPointData.RadialSetPointDatas[j].AscSetPointData != null)
                {
                    data.Add(new NPOIValue(sheetName, rowStart + 10, colStart + j * 6, JJF1187SetPointData.RadialSetPointDatas[j].AscSetPointData.RefDifferenceAverageString));
                    data.Add(new NPOIValue(sheetName, rowStart + 10, colStart + j * 6 + 1, JJF1187SetPointData.RadialSetPointDatas[j].AscSetPointData.Ref1.RefDataAverageString));
                    data.Add(new NPOIValue(sheetName, rowStart + 10, colStart + j * 6 + 2, JJF1187SetPointData.RadialSetPointDatas[j].AscSetPointData.Ref2.RefDataAverageString));
                }
                if (JJF1187SetPointData.RadialSetPointDatas[j].DescSetPointData != null)
                {
                    data.Add(new NPOIValue(sheetName, rowStart + 10, colStart + j * 6 + 3, JJF1187SetPointData.RadialSetPointDatas[j].DescSetPointData.RefDifferenceAverageString));
                    data.Add(new NPOIValue(sheetName, rowStart + 10, colStart + j * 6 + 4, JJF1187SetPointData.RadialSetPointDatas[j].DescSetPointData.Ref1.RefDataAverageString));
                    data.Add(new NPOIValue(sheetName, rowStart + 10, colStart + j * 6 + 5, JJF1187SetPointData.RadialSetPointDatas[j].DescSetPointData.Ref2.RefDataAverageString));
                }

                // The difference, zero-difference and real-temperature summaries go in the entry's
                // first column only, on rows 11 to 13 below rowStart.
                data.Add(new NPOIValue(sheetName, rowStart + 11, colStart + j * 6, JJF1187SetPointData.RadialSetPointDatas[j].RefDifferenceValueString));
                data.Add(new NPOIValue(sheetName, rowStart + 12, colStart + j * 6, JJF1187SetPointData.RadialSetPointDatas[j].ZeroDifferenceValueString));
                data.Add(new NPOIValue(sheetName, rowStart + 13, colStart + j * 6, JJF1187SetPointData.RadialSetPointDatas[j].RealTemperatureValueString));
            }

            // colStart − 3 and colStart − 2 resolve to columns 0 and 1, matching the set-point
            // value and unit cells used by the axial block.
            data.Add(new NPOIValue(sheetName, rowStart + 10, colStart - 3, JJF1187SetPointData.TemperatureSetPoint.Value));
            data.Add(new NPOIValue(sheetName, rowStart + 10, colStart - 2, JJF1187SetPointData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, rowStart + 12, colStart - 3, JJF1187SetPointData.MaxRadialZeroDeviationString));

            return data;
        }
    }
}
