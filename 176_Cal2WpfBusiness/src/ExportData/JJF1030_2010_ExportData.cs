/*
 * Maps a thermostatic-bath calibration record onto spreadsheet cells for export, with each method
 * returning NPOIValue entries built from a sheet name, a row, a column and a value. The info-sheet
 * overrides either extend the base class's list or build a new one. They add device and
 * traceability details, the field indicator's range, uniformity and fluctuation, the cycle and
 * set-point counts, and the summary deviation strings. GetData_TestDataInfo walks the set points
 * in order and passes each one, with its index, to three helpers that append to one shared list;
 * the index picks an 80-row block, so successive set points stack down the data sheet. The
 * cover-result override adds fluctuation and uniformity strings with the first set point's unit
 * appended.
 */
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.UUTInfo.Temperature;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.SpreadSheet.CertificateTemplate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Util;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Reads its data from CalRecord.UUTInfo and TestData, which it expects to hold a
    /// TemperatureLabDeviceDUTInfo and a JJF1030_2010_TestData; the casts yield null when another
    /// type is present.
    /// </summary>
    class JJF1030_2010_ExportData : TemperatureExportDataBase, ITelveria
    {
        /// <summary>
        /// Row height of one set point's block on a data sheet; block n starts SPACE * n rows below
        /// block 0, so every per-point row below is computed as a base row plus SPACE * index.
        /// </summary>
        const int SPACE = 80;
        TemperatureFieldTechnicalIndicator _TechnicalIndicator;
        /// <summary>
        /// Takes the first TemperatureFieldTechnicalIndicator in the device's indicator list and
        /// caches it. The cache only holds a found value, so when none exists the list is searched
        /// again on every access and the property keeps returning null.
        /// </summary>
        private TemperatureFieldTechnicalIndicator TechnicalIndicator
        {
            get
            {
                if (_TechnicalIndicator == null)
                {
                    TemperatureLabDeviceDUTInfo dUT_Temp_CT_Info = CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo;
                    if (dUT_Temp_CT_Info.DUTInfo.TechnicalIndicatorManager != null &&
                        dUT_Temp_CT_Info.DUTInfo.TechnicalIndicatorManager.TechnicalIndicators != null
                        && dUT_Temp_CT_Info.DUTInfo.TechnicalIndicatorManager.TechnicalIndicators.Count > 0)
                        _TechnicalIndicator = dUT_Temp_CT_Info.DUTInfo.TechnicalIndicatorManager.TechnicalIndicators.FirstOrDefault(t => t is TemperatureFieldTechnicalIndicator) as TemperatureFieldTechnicalIndicator;

                }
                return _TechnicalIndicator;

            }
        }
        #region INFO SHEET
        /// <summary>
        /// Appends eight device fields to the base list in column 1, one every second row from 35
        /// to 49, so template rows between them stay untouched.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            List<NPOIValue> dataList = base.GetInfo_UUTInfo_UUTBaseInfo();
            TemperatureLabDeviceDUTInfo dUT_Level_Info = CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo;

            if (dUT_Level_Info != null && dUT_Level_Info.DUTInfo != null)
            {
                dataList.Add(new NPOIValue(InfoSheetName, 35, 1, dUT_Level_Info.DUTInfo.SocialPubSTDCertNo));
                dataList.Add(new NPOIValue(InfoSheetName, 37, 1, dUT_Level_Info.DUTInfo.CalIntervalDateStr));
                dataList.Add(new NPOIValue(InfoSheetName, 39, 1, dUT_Level_Info.DUTInfo.DueDate));
                dataList.Add(new NPOIValue(InfoSheetName, 41, 1, dUT_Level_Info.DUTInfo.TraceabilityInstitution));
                dataList.Add(new NPOIValue(InfoSheetName, 43, 1, dUT_Level_Info.DUTInfo.TraceabilityStandard));
                dataList.Add(new NPOIValue(InfoSheetName, 45, 1, dUT_Level_Info.DUTInfo.STDTraceabilityInstitution));
                dataList.Add(new NPOIValue(InfoSheetName, 47, 1, dUT_Level_Info.DUTInfo.STDTraceabilityStandard));
                dataList.Add(new NPOIValue(InfoSheetName, 49, 1,dUT_Level_Info.DUTInfo.Remark));
            }
            return dataList;
        }

        /// <summary>
        /// Builds a fresh list instead of extending the base result, and leaves it empty when the
        /// record or the field indicator is absent.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> dataList = new List<NPOIValue>();
            TemperatureLabDeviceDUTInfo dUT_Level_Info = CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo;

            if (dUT_Level_Info != null && dUT_Level_Info.DUTInfo != null)
            {
                if (TechnicalIndicator != null)
                {
                    // Joins the bounds with a tilde, so a range of 30 to 90 is written as "30~90"
                    // in row 3 and its unit goes two rows below.
                    var indicatorRang = TechnicalIndicator.Range.Lower.Value.ToString() + "~" + TechnicalIndicator.Range.Upper.Value.ToString();
                    dataList.Add(new NPOIValue(InfoSheetName,  3, 3, indicatorRang));
                    dataList.Add(new NPOIValue(InfoSheetName,  5, 3, TechnicalIndicator.Range.Unit));
                    dataList.Add(new NPOIValue(InfoSheetName,  7, 3, TechnicalIndicator.Uniformity.Value));
                    dataList.Add(new NPOIValue(InfoSheetName,  9, 3, TechnicalIndicator.Fluctuation.Value));

                }

            }
            return dataList;
        }

        /// <summary>
        /// Writes the number of cycles in row 3 and the number of set points in row 5, both in
        /// column 15.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> dataList = new List<NPOIValue>();



            JJF1030_2010_TestData testData = TestData as JJF1030_2010_TestData;
            dataList.Add(new NPOIValue(InfoSheetName, 3, 15, testData.TestItemOfThermostaticBath.CalibrationItemProfile.Cycles));
            dataList.Add(new NPOIValue(InfoSheetName, 5, 15, testData.TestItemOfThermostaticBath.SetPointDatas.Count));

            return dataList;
        }

        /// <summary>
        /// Adds the upper-plane, lower-plane and working-range deviations and the fluctuation to
        /// column 39, rows 7 to 13, after whatever the base method returned.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> dataList = base.GetInfo_CalibrationResultInfo();

            JJF1030_2010_TestData testData = TestData as JJF1030_2010_TestData;

            if (testData != null)
            {

                dataList.Add(new NPOIValue(InfoSheetName, 7, 39, testData.TestItemOfThermostaticBath.TestItemOfUniformity.UpperPlaneMaxDeviationString));
                dataList.Add(new NPOIValue(InfoSheetName, 9, 39, testData.TestItemOfThermostaticBath.TestItemOfUniformity.LowerPlaneMaxDeviationString));
                dataList.Add(new NPOIValue(InfoSheetName, 11, 39, testData.TestItemOfThermostaticBath.TestItemOfUniformity.WorkingRangefMaxDeviationString));
                dataList.Add(new NPOIValue(InfoSheetName, 13, 39, testData.TestItemOfThermostaticBath.TestItemOfStability.TemperatureFluctuationString));

            }

            return dataList;

        }
        #endregion

        /// <summary>
        /// Starts from the base list and lets each helper append to that same list, so the helpers'
        /// return values are not needed here.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> data = base.GetData_TestDataInfo(testDataBase, sheetName);

            JJF1030_2010_TestData level_Pitot_TestData = testDataBase as JJF1030_2010_TestData;

            // The loop index becomes the block number in each helper; set point 2, for example,
            // fills rows from 29 + 160 = 189 for its readings and from 60 + 160 = 220 for its
            // reference details.
            for (int i = 0; i < level_Pitot_TestData.TestItemOfThermostaticBath.SetPointDatas.Count; i++)
            {
                TemperatureFieldTestSetPointDataBase sPBase = level_Pitot_TestData.TestItemOfThermostaticBath.SetPointDatas[i];               

                GetData_ReferenceInfo(data, sPBase, sheetName, i);

                GetData_PositionTestPointData(data, sPBase, sheetName, i);

                GetData_FluctuationDatas(data, sPBase, sheetName, i);


            }

            // Summary results for the whole item go in column 7, rows 2 to 5, above the first set
            // point block, which starts at row 29.
            data.Add(new NPOIValue(sheetName, 2, 7, level_Pitot_TestData.TestItemOfThermostaticBath.TestItemOfStability.TemperatureFluctuationString));
            data.Add(new NPOIValue(sheetName, 3, 7, level_Pitot_TestData.TestItemOfThermostaticBath.TestItemOfUniformity.UpperPlaneMaxDeviationString));
            data.Add(new NPOIValue(sheetName, 4, 7, level_Pitot_TestData.TestItemOfThermostaticBath.TestItemOfUniformity.LowerPlaneMaxDeviationString));
            data.Add(new NPOIValue(sheetName, 5, 7,  level_Pitot_TestData.TestItemOfThermostaticBath.TestItemOfUniformity.WorkingRangefMaxDeviationString));
            // Takes the unit from the first set point. Nothing is written when there are no set points.
            if (level_Pitot_TestData.TestItemOfThermostaticBath.SetPointDatas.Count > 0)
                data.Add(new NPOIValue(sheetName, 2, 8,  level_Pitot_TestData.TestItemOfThermostaticBath.SetPointDatas[0].TemperatureSetPoint.Unit));
           

            return data;
        }
        /// <summary>
        /// Returns an empty list and does not call the base method, so this export adds no
        /// test-item cells of its own.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> data = new List<NPOIValue>();

            return data;
        }
        /// <summary>
        /// Writes the details of both reference devices for one set point: the first reference in
        /// column 6 and the second in column 9, from row 60 + SPACE * num downward. Non-bath set
        /// points are skipped.
        /// </summary>
        protected List<NPOIValue> GetData_ReferenceInfo(List<NPOIValue> data, TemperatureFieldTestSetPointDataBase sPBase, string sheetName, int num)
        {
            // For num = 1 this is 140, and the indicator rows run from 146 to 161.
            int row = 60 + SPACE * num;
            int clo = 6;
            ThermostaicBathSetPointData level_TestSetPointData = sPBase as ThermostaicBathSetPointData;
            if (level_TestSetPointData == null)
                return data;
            // The null-conditional reads write a null value rather than throw when a reference
            // device is missing, but ReferenceID is read directly.
            data.Add(new NPOIValue(sheetName, row, clo, sPBase.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, row + 1, clo, sPBase.ReferenceID));
            data.Add(new NPOIValue(sheetName, row + 2, clo, sPBase.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, row + 3, clo, sPBase.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, row + 4, clo, sPBase.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, row + 5, clo, sPBase.Reference?.DueDate));

            // The second reference mirrors the first with the same row offsets, three columns to
            // the right.
            data.Add(new NPOIValue(sheetName, row, clo+3, sPBase.Reference2?.DeviceName));
            data.Add(new NPOIValue(sheetName, row + 1, clo+3, sPBase.ReferenceID2));
            data.Add(new NPOIValue(sheetName, row + 2, clo+3, sPBase.Reference2?.DeviceNo));
            data.Add(new NPOIValue(sheetName, row + 3, clo+3, sPBase.Reference2?.CertNo));
            data.Add(new NPOIValue(sheetName, row + 4, clo+3, sPBase.Reference2?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, row + 5, clo+3, sPBase.Reference2?.DueDate));

            // The sensor indicator is cast to SPRT first; a reference with no device yields null
            // here and falls through to the RTD check below.
            SPRTTechnicalIndicator sprt = sPBase.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as SPRTTechnicalIndicator;
            SPRTTechnicalIndicator sprt2 = sPBase.Reference2?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as SPRTTechnicalIndicator;


            // The SPRT layout fills rows 6 to 21 of the block. The RTD layout below leaves rows
            // 10, 11, 16, 17 and 18 untouched and puts R0 in row 12, where the SPRT writes Rtp.
            if (sprt != null)
            {
                data.Add(new NPOIValue(sheetName, row + 6, clo,     sprt.GraduationTypeID));
                data.Add(new NPOIValue(sheetName, row + 7, clo,     sprt.Range));
                data.Add(new NPOIValue(sheetName, row + 8, clo,     sprt.WireType.WireName));
                data.Add(new NPOIValue(sheetName, row + 9, clo,     sprt.Grade));
                data.Add(new NPOIValue(sheetName, row + 10, clo,    sprt.LRType));
                data.Add(new NPOIValue(sheetName, row + 11, clo,    sprt.HRType));
                data.Add(new NPOIValue(sheetName, row + 12, clo,    sprt.Rtp));
                data.Add(new NPOIValue(sheetName, row + 13, clo,    sprt.a));
                data.Add(new NPOIValue(sheetName, row + 14, clo,    sprt.a4));
                data.Add(new NPOIValue(sheetName, row + 15, clo,    sprt.b));
                data.Add(new NPOIValue(sheetName, row + 16, clo,    sprt.b4));
                data.Add(new NPOIValue(sheetName, row + 17, clo,    sprt.c));
                data.Add(new NPOIValue(sheetName, row + 18, clo,    sprt.d));
                data.Add(new NPOIValue(sheetName, row + 19, clo,    sprt.IsSmartSensor));
                // Rows 20 and 21 hold the converter's DC and TtoE results for this set point,
                // rounded to the indicator's DecimalDigits.
                data.Add(new NPOIValue(sheetName, row + 20, clo,    Math.Round(sprt.GetConverter().DC(level_TestSetPointData.SetPoint), sprt.DecimalDigits)));
                data.Add(new NPOIValue(sheetName, row + 21, clo,    Math.Round(sprt.GetConverter().TtoE(level_TestSetPointData.SetPoint), sprt.DecimalDigits)));
            }
            else
            {
                // The RTD check runs only when the first reference is not an SPRT, and it reads
                // the same indicator again under the other type.
                RTDTechnicalIndicator rtd = sPBase.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as RTDTechnicalIndicator;
                if (rtd != null)
                {
                    data.Add(new NPOIValue(sheetName, row + 6, clo, rtd.GraduationTypeID));
                    data.Add(new NPOIValue(sheetName, row + 7, clo, rtd.Range));
                    data.Add(new NPOIValue(sheetName, row + 8, clo, rtd.WireType.WireName));
                    data.Add(new NPOIValue(sheetName, row + 9, clo, rtd.Grade));
                    data.Add(new NPOIValue(sheetName, row + 12, clo, rtd.R0));
                    data.Add(new NPOIValue(sheetName, row + 13, clo, rtd.a));
                    data.Add(new NPOIValue(sheetName, row + 14, clo, rtd.b));
                    data.Add(new NPOIValue(sheetName, row + 15, clo, rtd.c));
                    data.Add(new NPOIValue(sheetName, row + 19, clo, rtd.IsSmartSensor));
                    data.Add(new NPOIValue(sheetName, row + 20, clo, Math.Round(rtd.GetConverter().DC(level_TestSetPointData.SetPoint), rtd.DecimalDigits)));
                    data.Add(new NPOIValue(sheetName, row + 21, clo, Math.Round(rtd.GetConverter().TtoE(level_TestSetPointData.SetPoint), rtd.DecimalDigits)));
                }
            }

            // Handled independently of the first reference, so the two columns may use different
            // sensor layouts.
            if (sprt2 != null)
            {
                data.Add(new NPOIValue(sheetName, row + 6, clo+3,   sprt2.GraduationTypeID));
                data.Add(new NPOIValue(sheetName, row + 7, clo+3,   sprt2.Range));
                data.Add(new NPOIValue(sheetName, row + 8, clo+3,   sprt2.WireType.WireName));
                data.Add(new NPOIValue(sheetName, row + 9, clo+3,   sprt2.Grade));
                data.Add(new NPOIValue(sheetName, row + 10, clo+3,  sprt2.LRType));
                data.Add(new NPOIValue(sheetName, row + 11, clo+3,  sprt2.HRType));
                data.Add(new NPOIValue(sheetName, row + 12, clo+3,  sprt2.Rtp));
                data.Add(new NPOIValue(sheetName, row + 13, clo+3,  sprt2.a));
                data.Add(new NPOIValue(sheetName, row + 14, clo+3,  sprt2.a4));
                data.Add(new NPOIValue(sheetName, row + 15, clo+3,  sprt2.b));
                data.Add(new NPOIValue(sheetName, row + 16, clo+3,  sprt2.b4));
                data.Add(new NPOIValue(sheetName, row + 17, clo+3,  sprt2.c));
                data.Add(new NPOIValue(sheetName, row + 18, clo+3,  sprt2.d));
                data.Add(new NPOIValue(sheetName, row + 19, clo+3,  sprt2.IsSmartSensor));
                data.Add(new NPOIValue(sheetName, row + 20, clo+3,  Math.Round(sprt2.GetConverter().DC(level_TestSetPointData.SetPoint), sprt2.DecimalDigits)));
                data.Add(new NPOIValue(sheetName, row + 21, clo+3,  Math.Round(sprt2.GetConverter().TtoE(level_TestSetPointData.SetPoint), sprt2.DecimalDigits)));
            }
            else
            {
                // The same RTD fallback as for the first reference, but reading Reference2 and
                // writing three columns to the right.
                RTDTechnicalIndicator rtd = sPBase.Reference2?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as RTDTechnicalIndicator;
                if (rtd != null)
                {
                    data.Add(new NPOIValue(sheetName, row + 6, clo+3, rtd.GraduationTypeID));
                    data.Add(new NPOIValue(sheetName, row + 7, clo+3, rtd.Range));
                    data.Add(new NPOIValue(sheetName, row + 8, clo+3, rtd.WireType.WireName));
                    data.Add(new NPOIValue(sheetName, row + 9, clo+3, rtd.Grade));
                    data.Add(new NPOIValue(sheetName, row + 12, clo+3, rtd.R0));
                    data.Add(new NPOIValue(sheetName, row + 13, clo+3, rtd.a));
                    data.Add(new NPOIValue(sheetName, row + 14, clo+3, rtd.b));
                    data.Add(new NPOIValue(sheetName, row + 15, clo+3, rtd.c));
                    data.Add(new NPOIValue(sheetName, row + 19, clo+3, rtd.IsSmartSensor));
                    data.Add(new NPOIValue(sheetName, row + 20, clo+3, Math.Round(rtd.GetConverter().DC(level_TestSetPointData.SetPoint), rtd.DecimalDigits)));
                    data.Add(new NPOIValue(sheetName, row + 21, clo+3, Math.Round(rtd.GetConverter().TtoE(level_TestSetPointData.SetPoint), rtd.DecimalDigits)));
                }
            }
            return data;
        }

        /// <summary>
        /// Writes the per-position readings and the per-set-point results for one set point,
        /// starting at row 29 + SPACE * num. Non-bath set points are skipped.
        /// </summary>
        protected List<NPOIValue> GetData_PositionTestPointData(List<NPOIValue> data, TemperatureFieldTestSetPointDataBase sPBase, string sheetName, int num)
        {            
            // For num = 0 the cycle readings occupy every second row from 29, and the averages sit
            // at row 49.
            int row = 29 + SPACE * num;
            int clo = 4;
            ThermostaicBathSetPointData level_TestSetPointData = sPBase as ThermostaicBathSetPointData;
            if (level_TestSetPointData == null)
                return data;
            for (int j = 0; j < level_TestSetPointData.PositionSetPointDatas.Count; j++)
            {
                // Each position takes two adjacent columns, one for each reference, starting at
                // column 4; position 2, for example, uses columns 8 and 9 for the readings and
                // columns 24 and 25 for the _T values, 16 columns to the right.
                clo = 4 + j * 2;
                // Cycle i goes to row + 2i. Every RefData and RefData_T list must hold at least
                // Cycles entries, or the indexing throws.
                for (int i = 0; i < level_TestSetPointData.CalibrationItemProfile.Cycles; i++)
                {
                    data.Add(new NPOIValue(sheetName, row + i * 2, clo, level_TestSetPointData.PositionSetPointDatas[j].Ref1.RefData[i].BindingString));
                    data.Add(new NPOIValue(sheetName, row + i * 2, clo + 1, level_TestSetPointData.PositionSetPointDatas[j].Ref2.RefData[i].BindingString));
                    data.Add(new NPOIValue(sheetName, row + i * 2, clo + 16, level_TestSetPointData.PositionSetPointDatas[j].Ref1.RefData_T[i].BindingString));
                    data.Add(new NPOIValue(sheetName, row + i * 2, clo + 17, level_TestSetPointData.PositionSetPointDatas[j].Ref2.RefData_T[i].BindingString));

                }
                // Per-position averages go at row + 20 and the deviation two rows lower, in both
                // the reading and _T column groups.
                data.Add(new NPOIValue(sheetName, row + 20, clo, level_TestSetPointData.PositionSetPointDatas[j].Ref1.RefDataAverageString));
                data.Add(new NPOIValue(sheetName, row + 20, clo + 1, level_TestSetPointData.PositionSetPointDatas[j].Ref2.RefDataAverageString));
                data.Add(new NPOIValue(sheetName, row + 22, clo, level_TestSetPointData.PositionSetPointDatas[j].RefDeviationString));

                data.Add(new NPOIValue(sheetName, row + 20, clo + 16, level_TestSetPointData.PositionSetPointDatas[j].Ref1.RefDataAverageString_T));
                data.Add(new NPOIValue(sheetName, row + 20, clo + 17, level_TestSetPointData.PositionSetPointDatas[j].Ref2.RefDataAverageString_T));
                data.Add(new NPOIValue(sheetName, row + 22, clo + 16, level_TestSetPointData.PositionSetPointDatas[j].RefDeviationString_T));
            }

            // Upper-plane and lower-plane maxima go in columns 4 and 12, with the _T strings at
            // row + 24 and the _E strings at row + 26.
            data.Add(new NPOIValue(sheetName, row + 24, 4, level_TestSetPointData.UpperPlaneMaxDeviation_TString));
            data.Add(new NPOIValue(sheetName, row + 24, 12, level_TestSetPointData.LowerPlaneMaxDeviation_TString));
            data.Add(new NPOIValue(sheetName, row + 26, 4, level_TestSetPointData.UpperPlaneMaxDeviation_EString));
            data.Add(new NPOIValue(sheetName, row + 26, 12, level_TestSetPointData.LowerPlaneMaxDeviation_EString));
            // Columns 0 and 2 carry the set point itself and its overall results: the value and
            // unit in the first row, then max, min, fluctuation, stability and the working-range
            // deviations further down.
            data.Add(new NPOIValue(sheetName, row , 0, level_TestSetPointData.TemperatureSetPoint.Value));
            data.Add(new NPOIValue(sheetName, row , 2, level_TestSetPointData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, row + 12, 0, level_TestSetPointData.MaxRefDataString));
            data.Add(new NPOIValue(sheetName, row + 16, 0, level_TestSetPointData.MinRefDataString));
            data.Add(new NPOIValue(sheetName, row + 20, 0, level_TestSetPointData.TemperatureFluctuationString));
            data.Add(new NPOIValue(sheetName, row + 20, 2, level_TestSetPointData.StabilityDeviationString));
                data.Add(new NPOIValue(sheetName, row + 24, 0, level_TestSetPointData.WorkingRangefMaxDeviation_TString));
                data.Add(new NPOIValue(sheetName, row + 26, 0, level_TestSetPointData.WorkingRangefMaxDeviation_EString));

            return data;
        }
        /// <summary>
        /// Lays out the fluctuation readings of one set point ten per row, starting at column 36 of
        /// the block's first row. Nothing is written when the list is null or the set point is not
        /// a bath set point.
        /// </summary>
        protected List<NPOIValue> GetData_FluctuationDatas(List<NPOIValue> data, TemperatureFieldTestSetPointDataBase sPBase, string sheetName, int num)
        {

            ThermostaicBathSetPointData level_TestSetPointData = sPBase as ThermostaicBathSetPointData;
            if (level_TestSetPointData == null || level_TestSetPointData.FluctuationDatas == null)
                return data;
            int row = 29 + SPACE * num;
            int clo = 36;
            for (int i = 0; i < level_TestSetPointData.FluctuationDatas.Count; i++)
            {
                // Integer division picks the row and the remainder picks the column, so reading 23
                // lands two rows down in column 39.
                data.Add(new NPOIValue(sheetName, row + i / 10, clo + i % 10, level_TestSetPointData.FluctuationDatas[i].BindingString));
            }
            return data;
        }

        /// <summary>
        /// An empty conclusion text is returned for this procedure.
        /// </summary>
        protected override string GetConclusionDescription()
        {
            return string.Empty;
        }

        /// <summary>
        /// Picks the test data matching isAsLeft and adds cover entries for fluctuation and
        /// uniformity, the latter from the working-range maximum deviation, to the base list.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> dataList = base.GetCoverResultInfo(isAsLeft);
            JJF1030_2010_TestData testData = GetTestData(isAsLeft) as JJF1030_2010_TestData;
            if (testData != null)
            {
            dataList.AddRange(GetCoverParamResult(CoverResultItem.FLUCTUATION_ERROR, GetStrValue(testData.TestItemOfThermostaticBath.TestItemOfStability.TemperatureFluctuationString, testData), isAsLeft));
            dataList.AddRange(GetCoverParamResult(CoverResultItem.UNIFORMITY_ERROR, GetStrValue(testData.TestItemOfThermostaticBath.TestItemOfUniformity.WorkingRangefMaxDeviationString, testData), isAsLeft));
        }

            return dataList;
        }

        /// <summary>
        /// Returns an empty string for a null or empty value. Otherwise it appends the text of the
        /// first set point's unit, or returns the value unchanged when there are no set points.
        /// </summary>
        private string GetStrValue(string value, JJF1030_2010_TestData testData)
        {
            if (string.IsNullOrEmpty(value))
                return "";
            var firstOrDefault = testData.TestItemOfThermostaticBath.SetPointDatas.FirstOrDefault();
            if (firstOrDefault != null)  
            {
                return value + firstOrDefault.TemperatureSetPoint.Unit.ToString();
            }
            return value;
        }
    }
}
