/*
 * Maps a thermostatic-bath temperature field calibration record onto fixed cells of a spreadsheet
 * certificate template. It builds lists of NPOIValue entries, each naming a sheet, a row, a column
 * and a value. The overridden hooks of TemperatureExportDataBase fill the info sheet with device
 * details, technical indicators, configuration and summary results. GetData_TestDataInfo walks
 * every set point and calls four helpers that append to one shared list, giving set point n a
 * block of rows placed n*80 below set point 0. The temperature field indicator is looked up from
 * the device info and kept in a field once found.
 */
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Temperature;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.UserPlugin;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.Business.ExportData
{
    class JJF1030_2023_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// Row stride between consecutive set point blocks: block n is shifted down by 80*n rows.
        /// For example, set point 2's reference info starts at row 60+160=220.
        /// </summary>
        private const int SPACE = 80;
        private Cal2.MetrologyBase.TechnicalIndicator.TemperatureFieldTechnicalIndicator _TechnicalIndicator;
        /// <summary>
        /// 温度温度场技术指标
        /// </summary>
        private Cal2.MetrologyBase.TechnicalIndicator.TemperatureFieldTechnicalIndicator TechnicalIndicator
        {
            // Takes the first TemperatureFieldTechnicalIndicator in the device's indicator list.
            // If the manager or its list is absent or empty, or no such entry exists, the field
            // stays null and the search runs again on the next access.
            get
            {
                if (_TechnicalIndicator == null)
                {
                    TemperatureLabDeviceDUTInfo uut_info = CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo;
                    // These three checks keep FirstOrDefault from running on a missing manager, a
                    // missing list or an empty list.
                    if (uut_info.DUTInfo.TechnicalIndicatorManager != null &&
                        uut_info.DUTInfo.TechnicalIndicatorManager.TechnicalIndicators != null &&
                        uut_info.DUTInfo.TechnicalIndicatorManager.TechnicalIndicators.Count > 0)
                    {
                        _TechnicalIndicator = uut_info.DUTInfo.TechnicalIndicatorManager.TechnicalIndicators.FirstOrDefault
                            (t => t is Cal2.MetrologyBase.TechnicalIndicator.TemperatureFieldTechnicalIndicator)
                            as Cal2.MetrologyBase.TechnicalIndicator.TemperatureFieldTechnicalIndicator;
                    }
                }
                return _TechnicalIndicator;
            }
        }



        /// <summary>
        /// Starts from the base device info cells and appends the bath-specific fields. The extra
        /// cells are added only when the record's UUT info is a TemperatureLabDeviceDUTInfo with
        /// DUTInfo set.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            List<NPOIValue> data = base.GetInfo_UUTInfo_UUTBaseInfo();

            TemperatureLabDeviceDUTInfo tddUUTInfo = (CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo);
            if (tddUUTInfo != null && tddUUTInfo.DUTInfo != null)
            {
                // Plane depths go in column 3 on rows 11 and 13. The certificate, interval, due
                // date, traceability and remark fields below go in column 1 on odd rows 35 through
                // 49.
                data.Add(new NPOIValue(InfoSheetName, 11, 3, tddUUTInfo.TopHorizontalPlantDepth));
                data.Add(new NPOIValue(InfoSheetName, 13, 3, tddUUTInfo.BottomHorizontalPlantDepth));
                data.Add(new NPOIValue(InfoSheetName, 35, 1, tddUUTInfo.DUTInfo.SocialPubSTDCertNo));
                data.Add(new NPOIValue(InfoSheetName, 37, 1, tddUUTInfo.DUTInfo.CalIntervalDateStr));
                data.Add(new NPOIValue(InfoSheetName, 39, 1, tddUUTInfo.DUTInfo.DueDate));
                data.Add(new NPOIValue(InfoSheetName, 41, 1, tddUUTInfo.DUTInfo.TraceabilityInstitution));
                data.Add(new NPOIValue(InfoSheetName, 43, 1, tddUUTInfo.DUTInfo.TraceabilityStandard));
                data.Add(new NPOIValue(InfoSheetName, 45, 1, tddUUTInfo.DUTInfo.STDTraceabilityInstitution));
                data.Add(new NPOIValue(InfoSheetName, 47, 1, tddUUTInfo.DUTInfo.STDTraceabilityStandard));
                data.Add(new NPOIValue(InfoSheetName, 49, 1, tddUUTInfo.DUTInfo.Remark));
            }

            return data;
        }



        /// <summary>
        /// Builds its list from scratch instead of calling the base, so only the four indicator
        /// cells below are written. Nothing is added when the device info or the field indicator is
        /// missing.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();
            TemperatureLabDeviceDUTInfo tddUUTInfo = (CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo);
            if (tddUUTInfo != null && tddUUTInfo.DUTInfo != null)
            {
                if (TechnicalIndicator != null)
                {
                    // The range is written as one text cell joining both bounds with a tilde, so
                    // lower -40 and upper 150 give "-40~150". The unit goes in a separate cell two
                    // rows lower.
                    string range = TechnicalIndicator.Range.Lower.Value.ToString() + "~" +
                   TechnicalIndicator.Range.Upper.Value.ToString();
                    data.Add(new NPOIValue(InfoSheetName, 3, 3, range));
                    data.Add(new NPOIValue(InfoSheetName, 5, 3, TechnicalIndicator.Range.Unit));
                    data.Add(new NPOIValue(InfoSheetName, 7, 3, TechnicalIndicator.Uniformity.Value));
                    data.Add(new NPOIValue(InfoSheetName, 9, 3, TechnicalIndicator.Fluctuation.Value));
                }
            }
            return data;
        }



        /// <summary>
        /// Writes the cycle count and the number of set points into column 15, reading both from
        /// TestData taken as JJF1030_2023_TestData.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();
            JJF1030_2023_TestData td = TestData as JJF1030_2023_TestData;
            data.Add(new NPOIValue(InfoSheetName, 3, 15, td.TestItemOfThermostaticBath.CalibrationItemProfile.Cycles));
            // This counts the same list that GetData_TestDataInfo iterates, so it equals the
            // number of 80-row blocks written to the data sheet.
            data.Add(new NPOIValue(InfoSheetName, 5, 15, td.TestItemOfThermostaticBath.SetPointDatas.Count));

            return data;
        }



        /// <summary>
        /// Appends the overall uniformity and fluctuation results to column 39 of the info sheet,
        /// after the base result cells. Nothing is added when TestData is not a
        /// JJF1030_2023_TestData.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> data = base.GetInfo_CalibrationResultInfo();

            JJF1030_2023_TestData td = TestData as JJF1030_2023_TestData;
            if (td != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 7, 39, td.TestItemOfThermostaticBath.TestItemOfUniformity.UpperPlaneMaxDeviationString));
                data.Add(new NPOIValue(InfoSheetName, 9, 39, td.TestItemOfThermostaticBath.TestItemOfUniformity.LowerPlaneMaxDeviationString));
                data.Add(new NPOIValue(InfoSheetName, 11, 39, td.TestItemOfThermostaticBath.TestItemOfUniformity.WorkingRangefMaxDeviationString));
                data.Add(new NPOIValue(InfoSheetName, 13, 39, td.TestItemOfThermostaticBath.TestItemOfStability.TemperatureFluctuationString));
            }
            return data;
        }



        /// <summary>
        /// Fills one data sheet in three steps: the base cells first, then one 80-row block per set
        /// point, then the overall summary in column 7, rows 2 to 6.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> data = base.GetData_TestDataInfo(testDataBase, sheetName);
            JJF1030_2023_TestData td = testDataBase as JJF1030_2023_TestData;
            // Each helper receives the index i to compute its block offset and appends into the
            // same data list. Their return values are that same list, so they are not kept here.
            for (int i = 0; i < td.TestItemOfThermostaticBath.SetPointDatas.Count; i++)
            {
                var sPbase = td.TestItemOfThermostaticBath.SetPointDatas[i];
                GetData_ReferenceInfo(data, sPbase, sheetName, i);
                GetData_PositionTestPointData(data, sPbase, sheetName, i);
                GetData_FluctuationDatas(data, sPbase, sheetName, i);
                GetData_TemperatureControlRateDatas(data, sPbase, sheetName, i);
            }
            data.Add(new NPOIValue(sheetName, 2, 7, td.TestItemOfThermostaticBath.TestItemOfStability.TemperatureFluctuationString));
            data.Add(new NPOIValue(sheetName, 3, 7, td.TestItemOfThermostaticBath.TestItemOfUniformity.UpperPlaneMaxDeviationString));
            data.Add(new NPOIValue(sheetName, 4, 7, td.TestItemOfThermostaticBath.TestItemOfUniformity.LowerPlaneMaxDeviationString));
            data.Add(new NPOIValue(sheetName, 5, 7, td.TestItemOfThermostaticBath.TestItemOfUniformity.WorkingRangefMaxDeviationString));
            data.Add(new NPOIValue(sheetName, 6, 7, td.TestItemOfThermostaticBath.TestItemOfStability.StabilityDeviationString));
            // The unit cell comes from the first set point only, so all summary results are
            // labelled with that unit.
            data.Add(new NPOIValue(sheetName, 2, 8, td.TestItemOfThermostaticBath.SetPointDatas[0].TemperatureSetPoint.Unit));

            return data;
        }



        /// <summary>
        /// Returns an empty list, so this exporter writes no test item cells.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> data = new List<NPOIValue>();
            return data;
        }


        /// <summary>
        /// Writes the two reference instruments side by side, the first in column 6 and the second
        /// in column 9, starting at row 60 of the set point's block. Set points that are not
        /// ThermostaicBathSetPointData add nothing.
        /// </summary>
        protected List<NPOIValue> GetData_ReferenceInfo(List<NPOIValue> data, TemperatureFieldTestSetPointDataBase sPBase, string sheetName, int num)
        {
            int iRow = 60 + SPACE * num; int iCol = 6;
            var dataBase = sPBase as ThermostaicBathSetPointData;
            if (dataBase == null)
                return data;

            // The null-conditional reads give a null cell value when a reference device is absent.
            // The ID cell on the next row is written either way.
            data.Add(new NPOIValue(sheetName, iRow, iCol, dataBase.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, iRow + 1, iCol, dataBase.ReferenceID));
            data.Add(new NPOIValue(sheetName, iRow + 2, iCol, dataBase.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, iRow + 3, iCol, dataBase.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, iRow + 4, iCol, dataBase.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, iRow + 5, iCol, dataBase.Reference?.DueDate));


            data.Add(new NPOIValue(sheetName, iRow, iCol + 3, dataBase.Reference2?.DeviceName));
            data.Add(new NPOIValue(sheetName, iRow + 1, iCol + 3, dataBase.ReferenceID2));
            data.Add(new NPOIValue(sheetName, iRow + 2, iCol + 3, dataBase.Reference2?.DeviceNo));
            data.Add(new NPOIValue(sheetName, iRow + 3, iCol + 3, dataBase.Reference2?.CertNo));
            data.Add(new NPOIValue(sheetName, iRow + 4, iCol + 3, dataBase.Reference2?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, iRow + 5, iCol + 3, dataBase.Reference2?.DueDate));

            // Each reference's sensor indicator is first cast to SPRT. Only when that cast yields
            // null is the RTD form tried, in the else branches below.
            SPRTTechnicalIndicator sprtTech1 = dataBase.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator()
                as SPRTTechnicalIndicator;
            SPRTTechnicalIndicator sprtTech2 = dataBase.Reference2?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator()
                as SPRTTechnicalIndicator;
            if (sprtTech1 != null)
            {
                data.Add(new NPOIValue(sheetName, iRow + 6, iCol, sprtTech1.GraduationTypeID));
                data.Add(new NPOIValue(sheetName, iRow + 7, iCol, sprtTech1.Range));
                data.Add(new NPOIValue(sheetName, iRow + 8, iCol, sprtTech1.WireType.WireName));
                data.Add(new NPOIValue(sheetName, iRow + 9, iCol, sprtTech1.Grade));
                data.Add(new NPOIValue(sheetName, iRow + 10, iCol, sprtTech1.LRType));
                data.Add(new NPOIValue(sheetName, iRow + 11, iCol, sprtTech1.HRType));

                // Rows +12 to +18 hold the SPRT's Rtp and then the coefficients a, a4, b, b4, c
                // and d, in that order.
                data.Add(new NPOIValue(sheetName, iRow + 12, iCol, sprtTech1.Rtp));
                data.Add(new NPOIValue(sheetName, iRow + 13, iCol, sprtTech1.a));
                data.Add(new NPOIValue(sheetName, iRow + 14, iCol, sprtTech1.a4));
                data.Add(new NPOIValue(sheetName, iRow + 15, iCol, sprtTech1.b));
                data.Add(new NPOIValue(sheetName, iRow + 16, iCol, sprtTech1.b4));
                data.Add(new NPOIValue(sheetName, iRow + 17, iCol, sprtTech1.c));
                data.Add(new NPOIValue(sheetName, iRow + 18, iCol, sprtTech1.d));

                data.Add(new NPOIValue(sheetName, iRow + 19, iCol, sprtTech1.IsSmartSensor));
                // Rows +20 and +21 hold the converter's DC and TtoE results at this set point,
                // each rounded to the indicator's DecimalDigits. With 3 digits, 100.12345 is
                // written as 100.123.
                data.Add(new NPOIValue(sheetName, iRow + 20, iCol, Math.Round(sprtTech1.GetConverter().DC(dataBase.SetPoint),
                    sprtTech1.DecimalDigits)));
                data.Add(new NPOIValue(sheetName, iRow + 21, iCol, Math.Round(sprtTech1.GetConverter().TtoE(dataBase.SetPoint),
                    sprtTech1.DecimalDigits)));
            }
            else
            {
                // The RTD layout reuses the SPRT rows but writes R0 with a, b and c in rows +12 to
                // +15. Rows +10, +11 and +16 to +18 are left untouched.
                RTDTechnicalIndicator rtdTech = dataBase.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator()
                as RTDTechnicalIndicator;
                if (rtdTech != null)
                {
                    data.Add(new NPOIValue(sheetName, iRow + 6, iCol, rtdTech.GraduationTypeID));
                    data.Add(new NPOIValue(sheetName, iRow + 7, iCol, rtdTech.Range));
                    data.Add(new NPOIValue(sheetName, iRow + 8, iCol, rtdTech.WireType.WireName));
                    data.Add(new NPOIValue(sheetName, iRow + 9, iCol, rtdTech.Grade));

                    data.Add(new NPOIValue(sheetName, iRow + 12, iCol, rtdTech.R0));
                    data.Add(new NPOIValue(sheetName, iRow + 13, iCol, rtdTech.a));
                    data.Add(new NPOIValue(sheetName, iRow + 14, iCol, rtdTech.b));
                    data.Add(new NPOIValue(sheetName, iRow + 15, iCol, rtdTech.c));

                    data.Add(new NPOIValue(sheetName, iRow + 19, iCol, rtdTech.IsSmartSensor));
                    data.Add(new NPOIValue(sheetName, iRow + 20, iCol, Math.Round(rtdTech.GetConverter().DC(dataBase.SetPoint),
                        rtdTech.DecimalDigits)));
                    data.Add(new NPOIValue(sheetName, iRow + 21, iCol, Math.Round(rtdTech.GetConverter().TtoE(dataBase.SetPoint),
                        rtdTech.DecimalDigits)));
                }
            }

            // Same layout as the first reference, shifted three columns right to column 9.
            if (sprtTech2 != null)
            {
                data.Add(new NPOIValue(sheetName, iRow + 6, iCol + 3, sprtTech2.GraduationTypeID));
                data.Add(new NPOIValue(sheetName, iRow + 7, iCol + 3, sprtTech2.Range));
                data.Add(new NPOIValue(sheetName, iRow + 8, iCol + 3, sprtTech2.WireType.WireName));
                data.Add(new NPOIValue(sheetName, iRow + 9, iCol + 3, sprtTech2.Grade));
                data.Add(new NPOIValue(sheetName, iRow + 10, iCol + 3, sprtTech2.LRType));
                data.Add(new NPOIValue(sheetName, iRow + 11, iCol + 3, sprtTech2.HRType));

                data.Add(new NPOIValue(sheetName, iRow + 12, iCol + 3, sprtTech2.Rtp));
                data.Add(new NPOIValue(sheetName, iRow + 13, iCol + 3, sprtTech2.a));
                data.Add(new NPOIValue(sheetName, iRow + 14, iCol + 3, sprtTech2.a4));
                data.Add(new NPOIValue(sheetName, iRow + 15, iCol + 3, sprtTech2.b));
                data.Add(new NPOIValue(sheetName, iRow + 16, iCol + 3, sprtTech2.b4));
                data.Add(new NPOIValue(sheetName, iRow + 17, iCol + 3, sprtTech2.c));
                data.Add(new NPOIValue(sheetName, iRow + 18, iCol + 3, sprtTech2.d));

                data.Add(new NPOIValue(sheetName, iRow + 19, iCol + 3, sprtTech2.IsSmartSensor));
                data.Add(new NPOIValue(sheetName, iRow + 20, iCol + 3, Math.Round(sprtTech2.GetConverter().DC(dataBase.SetPoint),
                    sprtTech2.DecimalDigits)));
                data.Add(new NPOIValue(sheetName, iRow + 21, iCol + 3, Math.Round(sprtTech2.GetConverter().TtoE(dataBase.SetPoint),
                    sprtTech2.DecimalDigits)));
            }
            else
            {
                RTDTechnicalIndicator rtdTech = dataBase.Reference2?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator()
                as RTDTechnicalIndicator;
                if (rtdTech != null)
                {
                    data.Add(new NPOIValue(sheetName, iRow + 6, iCol + 3, rtdTech.GraduationTypeID));
                    data.Add(new NPOIValue(sheetName, iRow + 7, iCol + 3, rtdTech.Range));
                    data.Add(new NPOIValue(sheetName, iRow + 8, iCol + 3, rtdTech.WireType.WireName));
                    data.Add(new NPOIValue(sheetName, iRow + 9, iCol + 3, rtdTech.Grade));

                    data.Add(new NPOIValue(sheetName, iRow + 12, iCol + 3, rtdTech.R0));
                    data.Add(new NPOIValue(sheetName, iRow + 13, iCol + 3, rtdTech.a));
                    data.Add(new NPOIValue(sheetName, iRow + 14, iCol + 3, rtdTech.b));
                    data.Add(new NPOIValue(sheetName, iRow + 15, iCol + 3, rtdTech.c));

                    data.Add(new NPOIValue(sheetName, iRow + 19, iCol + 3, rtdTech.IsSmartSensor));
                    data.Add(new NPOIValue(sheetName, iRow + 20, iCol + 3, Math.Round(rtdTech.GetConverter().DC(dataBase.SetPoint),
                        rtdTech.DecimalDigits)));
                    data.Add(new NPOIValue(sheetName, iRow + 21, iCol + 3, Math.Round(rtdTech.GetConverter().TtoE(dataBase.SetPoint),
                        rtdTech.DecimalDigits)));
                }
            }

            return data;
        }


        /// <summary>
        /// Writes per-position readings for one set point, starting at row 29 of its block.
        /// Position i uses a column pair starting at 4+2i, each cycle j goes two rows lower, and
        /// the _T values sit 16 columns further right. For example, position 3, cycle 4 of set
        /// point 1 lands at row 29+80+8=117, in columns 10 and 11 and in columns 26 and 27.
        /// </summary>
        protected List<NPOIValue> GetData_PositionTestPointData(List<NPOIValue> data, TemperatureFieldTestSetPointDataBase sPBase, string sheetName, int num)
        {
            int iRow = 29 + SPACE * num; int iCol = 4;
            var dataBase = sPBase as ThermostaicBathSetPointData;
            if (dataBase == null)
                return data;

            for (int i = 0; i < dataBase.PositionSetPointDatas.Count; i++)
            {
                iCol = 4 + i * 2;
                // Indexes RefData and RefData_T for every cycle, so each position's lists must
                // hold at least Cycles entries or the indexer throws.
                for (int j = 0; j < dataBase.CalibrationItemProfile.Cycles; j++)
                {
                    data.Add(new NPOIValue(sheetName, iRow + j * 2, iCol, dataBase.PositionSetPointDatas[i].Ref1.RefData[j].BindingString));
                    data.Add(new NPOIValue(sheetName, iRow + j * 2, iCol + 1, dataBase.PositionSetPointDatas[i].Ref2.RefData[j].BindingString));
                    data.Add(new NPOIValue(sheetName, iRow + j * 2, iCol + 16, dataBase.PositionSetPointDatas[i].Ref1.RefData_T[j].BindingString));
                    data.Add(new NPOIValue(sheetName, iRow + j * 2, iCol + 17, dataBase.PositionSetPointDatas[i].Ref2.RefData_T[j].BindingString));
                }
                // Averages go at row +20 and the deviation at row +22. These rows stay below the
                // readings while Cycles is at most 10, since cycle 9 uses row +18.
                data.Add(new NPOIValue(sheetName, iRow + 20, iCol, dataBase.PositionSetPointDatas[i].Ref1.RefDataAverageString));
                data.Add(new NPOIValue(sheetName, iRow + 20, iCol + 1, dataBase.PositionSetPointDatas[i].Ref2.RefDataAverageString));
                data.Add(new NPOIValue(sheetName, iRow + 22, iCol, dataBase.PositionSetPointDatas[i].RefDeviationString));

                data.Add(new NPOIValue(sheetName, iRow + 20, iCol + 16, dataBase.PositionSetPointDatas[i].Ref1.RefDataAverageString_T));
                data.Add(new NPOIValue(sheetName, iRow + 20, iCol + 17, dataBase.PositionSetPointDatas[i].Ref2.RefDataAverageString_T));
                data.Add(new NPOIValue(sheetName, iRow + 22, iCol + 16, dataBase.PositionSetPointDatas[i].RefDeviationString_T));
            }
            
            // The upper and lower plane maximum deviations go in columns 4 and 12: the _T form at
            // row +24 and the _E form at row +26.
            data.Add(new NPOIValue(sheetName, iRow + 24, 4, dataBase.UpperPlaneMaxDeviation_TString));
            data.Add(new NPOIValue(sheetName, iRow + 24, 12, dataBase.LowerPlaneMaxDeviation_TString));
            // The larger plane deviation is copied to column 0 at rows +30 and +32. A tie picks
            // the upper plane, so upper 0.05 and lower 0.05 both give the upper strings.
            if(dataBase.UpperPlaneMaxDeviation_T >= dataBase.LowerPlaneMaxDeviation_T)
            {
                data.Add(new NPOIValue(sheetName, iRow + 30, 0, dataBase.UpperPlaneMaxDeviation_TString));
                data.Add(new NPOIValue(sheetName, iRow + 32, 0, dataBase.UpperPlaneMaxDeviation_EString));
            }
            else
            {
                data.Add(new NPOIValue(sheetName, iRow + 30, 0, dataBase.LowerPlaneMaxDeviation_TString));
                data.Add(new NPOIValue(sheetName, iRow + 32, 0, dataBase.LowerPlaneMaxDeviation_EString));
            }
            
            data.Add(new NPOIValue(sheetName, iRow + 26, 4, dataBase.UpperPlaneMaxDeviation_EString));
            data.Add(new NPOIValue(sheetName, iRow + 26, 12, dataBase.LowerPlaneMaxDeviation_EString));

            // Column 0 holds this set point's own summary. The setpoint value and unit are in the
            // block's first row, with max and min readings, fluctuation, stability and working
            // range deviations lower down.
            data.Add(new NPOIValue(sheetName, iRow, 0, dataBase.TemperatureSetPoint.Value));
            data.Add(new NPOIValue(sheetName, iRow, 2, dataBase.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, iRow + 12, 0, dataBase.MaxRefDataString));
            data.Add(new NPOIValue(sheetName, iRow + 16, 0, dataBase.MinRefDataString));
            data.Add(new NPOIValue(sheetName, iRow + 20, 0, dataBase.TemperatureFluctuationString));
            data.Add(new NPOIValue(sheetName, iRow + 20, 1, dataBase.StabilityDeviationString));

            data.Add(new NPOIValue(sheetName, iRow + 24, 0, dataBase.WorkingRangefMaxDeviation_TString));
            data.Add(new NPOIValue(sheetName, iRow + 26, 0, dataBase.WorkingRangefMaxDeviation_EString));

            return data;
        }

        /// <summary>
        /// Lays fluctuation readings out ten per row in columns 36 to 45, starting at row 29 of the
        /// block. Reading k goes to row +k/10 and column 36+k%10, so k=23 lands at row +2, column
        /// 39.
        /// </summary>
        protected List<NPOIValue> GetData_FluctuationDatas(List<NPOIValue> data, TemperatureFieldTestSetPointDataBase sPBase, string sheetName, int num)
        {
            var dataBase = sPBase as ThermostaicBathSetPointData;
            if (dataBase == null || dataBase.FluctuationDatas == null)
                return data;

            int iRow = 29 + SPACE * num; int iCol = 36;

            for (int k = 0; k < dataBase.FluctuationDatas.Count; k++)
            {
                data.Add(new NPOIValue(sheetName, iRow + k / 10, iCol + k % 10, dataBase.FluctuationDatas[k].BindingString));
            }
            return data;
        }

        /// <summary>
        /// Writes the heating and cooling rate tests from row 60 of the block, using the same
        /// 80-row stride as SPACE. Each test is written only when it is checked and its data list
        /// exists.
        /// </summary>
        protected List<NPOIValue> GetData_TemperatureControlRateDatas(List<NPOIValue> data,
            TemperatureFieldTestSetPointDataBase sPBase, string sheetName, int num)
        {
            var dataBase = sPBase as ThermostaicBathSetPointData;
            if (dataBase == null)
                return data;

            int iRow = 60 + 80 * num; int iCol = 12;
            if (dataBase.IsCheckedHeatingRateTest && dataBase.HeatingRateTestDatas != null)
            {
                // The set value goes at row +0 and the collection interval at row +2 in column 12.
                // Readings fill column 13 one per row, and the max rate and deviation go in
                // columns 14 and 15.
                data.Add(new NPOIValue(sheetName, iRow, iCol, dataBase.HeatingRateSetValue));
                data.Add(new NPOIValue(sheetName, iRow+2, iCol, dataBase.HeatingCollectionInterval));
                for (int j = 0; j < dataBase.HeatingRateTestDatas.Count; j++)
                {
                    data.Add(new NPOIValue(sheetName, iRow + j, iCol+1, dataBase.HeatingRateTestDatas[j].BindingString));
                }
                data.Add(new NPOIValue(sheetName, iRow, iCol + 2, dataBase.MaxHeatingRateString));
                data.Add(new NPOIValue(sheetName, iRow, iCol + 3, dataBase.HeatingRateDeviationString));
            }
            if (dataBase.IsCheckedCollingRateTest && dataBase.CollingRateTestDatas != null)
            {
                // Cooling is shifted four columns to 16 through 19 whether or not heating was
                // written, so each test keeps a fixed place in the template.
                iCol +=4;
                data.Add(new NPOIValue(sheetName, iRow, iCol, dataBase.CollingRateSetValue));
                data.Add(new NPOIValue(sheetName, iRow+2, iCol, dataBase.CollingCollectionInterval));
                for (int j = 0; j < dataBase.CollingRateTestDatas.Count; j++)
                {
                    data.Add(new NPOIValue(sheetName, iRow + j, iCol + 1, dataBase.CollingRateTestDatas[j].BindingString));
                }
                data.Add(new NPOIValue(sheetName, iRow, iCol + 2, dataBase.MaxCollingRateString));
                data.Add(new NPOIValue(sheetName, iRow, iCol + 3, dataBase.CollingRateDeviationString));
            }
            return data;
        }

        /// <summary>
        /// Returns an empty conclusion text for this certificate type.
        /// </summary>
        protected override string GetConclusionDescription() { return string.Empty; }
    }
}
