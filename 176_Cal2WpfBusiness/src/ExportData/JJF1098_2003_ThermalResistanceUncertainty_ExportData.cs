/*
 * Builds the cell entries (NPOIValue objects carrying a sheet name, two integer coordinates and a
 * value) for a spreadsheet export of RTD thermal-resistance uncertainty results, which the base
 * class consumes. The info-sheet overrides add UUT, configuration and result entries, and
 * GetData_TestDataInfo lays out one block per set point and round trip, calling
 * GetData_ReferenceInfo and GetData_TestPointData for each. Two properties carry state between
 * calls. ToleranceUnit is assigned only in GetInfo_CalibrationInfo_ConfigInfo and read by the
 * result and test-data methods, so that method has to run before them. TemperatureUnit is assigned
 * per set point and read by the helpers it calls.
 */
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.Uncertainty;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// JJF1098_2003_ThermalResistanceUncertainty_ExportData
    /// </summary>
    class JJF1098_2003_ThermalResistanceUncertainty_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// 6 and 70 equal the per-set-point stride and per-round-trip block size that the layout
        /// arithmetic below writes as literals.
        /// </summary>
        private const int POINTSPACE = 6;
        private const int GROUPSPACE = 70;
        /// <summary>
        /// Overwritten on every set point in GetData_TestDataInfo before the helpers read it, so
        /// each block uses the unit of its own set point.
        /// </summary>
        public Unit TemperatureUnit { get; set; }
        /// <summary>
        /// Set only in GetInfo_CalibrationInfo_ConfigInfo. Any earlier read sees the property's
        /// default value.
        /// </summary>
        public Unit ToleranceUnit { get; set; }
        /// <summary>
        /// Returns the base entries without adding any.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            var datas = base.GetInfo_UUTInfo_UUTBaseInfo();
            var info = CalRecord.UUTInfo;
            return datas;

        }
        /// <summary>
        /// Adds five index entries only when the UUT info is an RTDInfo. Otherwise the base list is
        /// returned as is.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var datas = base.GetInfo_UUTInfo_UUTIndexInfo();
            var info = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.RTDInfo;
            if (info != null)
            {
                datas.Add(new NPOIValue(InfoSheetName, 13, 3, info.Accuracy.BindingAccuracy));
                datas.Add(new NPOIValue(InfoSheetName, 15, 3, info.Graduation));
                datas.Add(new NPOIValue(InfoSheetName, 17, 3, info.WireType));
                datas.Add(new NPOIValue(InfoSheetName, 19, 3, info.ComponentType.TypeName));
                // Only the first custom tolerance is exported, so Tolerances must hold at least
                // one item.
                datas.Add(new NPOIValue(InfoSheetName, 21, 3, info.Accuracy2.CustomTolerance.Tolerances[0]));
            }
            return datas;

        }
        /// <summary>
        /// Builds a fresh list without calling the base method. TestData is cast without a null
        /// check, so it must be an RTD_UncertaintyTestData.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            var datas = new List<NPOIValue>();
            var data = TestData as RTD_UncertaintyTestData;
            datas.Add(new NPOIValue(InfoSheetName, 3, 15, data.TestItemOfUncertainty.CalibrationItemProfile.Points.Count));
            datas.Add(new NPOIValue(InfoSheetName, 5, 15, data.TestItemOfUncertainty.CalibrationItemProfile.Cycles));
            datas.Add(new NPOIValue(InfoSheetName, 7, 15, data.TestItemOfUncertainty.CalibrationItemProfile.Groups));
            var profile = data.TestItemOfUncertainty.CalibrationItemProfile as DomainModel.Calibration.Profiles.Temperature.TemperatureIndicatorCalibrationItem;
            // Tolerance cells are added only for a TemperatureIndicatorCalibrationItem profile.
            // For any other profile ToleranceUnit keeps its previous value.
            if (profile != null)
            {
                if (profile.TemperatureTolerance != null)
                {
                    ToleranceUnit = profile.TemperatureTolerance.Unit;
                    datas.Add(new NPOIValue(InfoSheetName, 9, 15, profile.TemperatureTolerance.Value));
                    datas.Add(new NPOIValue(InfoSheetName, 11, 15, profile.TemperatureTolerance.Unit));
                }
                // Writes to the same two coordinates as the temperature tolerance. When both
                // tolerances are set, the electrical entries are listed second and ToleranceUnit
                // ends as the electrical unit.
                if (profile.ElectricalTolerance != null)
                {
                    ToleranceUnit = profile.ElectricalTolerance.Unit;
                    datas.Add(new NPOIValue(InfoSheetName, 9, 15, profile.ElectricalTolerance.Value));
                    datas.Add(new NPOIValue(InfoSheetName, 11, 15, profile.ElectricalTolerance.Unit));
                }
            }
            return datas;

        }
        /// <summary>
        /// Appends the no-pass text, tolerance and error to the base result entries, each followed
        /// by ToleranceUnit. If TestData is not RTD uncertainty data, the base list is returned
        /// unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var datas = base.GetInfo_CalibrationResultInfo();
            var data = TestData as RTD_UncertaintyTestData;
            if (data != null)
            {
                datas.Add(new NPOIValue(InfoSheetName, 3, 41, data.NoPassContent));
                datas.Add(new NPOIValue(InfoSheetName, 7, 39, data.TestItemOfUncertainty.TestItemOfUncertaintyError.Tolerance.BindingString));
                datas.Add(new NPOIValue(InfoSheetName, 9, 39, ToleranceUnit));
                datas.Add(new NPOIValue(InfoSheetName, 11, 39, data.TestItemOfUncertainty.TestItemOfUncertaintyError.ErrorStr));
                datas.Add(new NPOIValue(InfoSheetName, 13, 39, ToleranceUnit));
            }
            return datas;
        }

        /// <summary>
        /// Header values go at first coordinate 2. Set point i then uses second coordinate 6 + 6i
        /// (i = 2 gives 18) for its summary, value at that index and unit two further on. Round
        /// trip j gets a 70-wide block starting at 27 + 70j (j = 1 gives 97).
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var datas = base.GetData_TestDataInfo(testDataBase, sheetName);
            // No null check, so testDataBase must be an RTD_UncertaintyTestData.
            var testData = testDataBase as RTD_UncertaintyTestData;

            datas.Add(new NPOIValue(sheetName, 2, 8, testData.TestItemOfUncertainty.TestItemOfUncertaintyError.ErrorStr));
            datas.Add(new NPOIValue(sheetName, 2, 10, ToleranceUnit));
            datas.Add(new NPOIValue(sheetName, 2, 12, GetCalItemSettingTxt(testData.TestItemOfUncertainty.TestItemOfUncertaintyError)));
            datas.Add(new NPOIValue(sheetName, 2, 14, testData.NoPassContent));

            for (int i = 0; i < testData.TestItemOfUncertainty.SetPointDatas.Count; i++)
            {
                int columnIndex = 6 + i * 6;
                RTDSetPointDataFinalResult sp1AvgResult = testData.TestItemOfUncertainty.SetPointDatas[i] as RTDSetPointDataFinalResult;
                // Must be set before the inner loop, because the labels and GetData_ReferenceInfo
                // both read TemperatureUnit.
                TemperatureUnit = sp1AvgResult.TemperatureSetPoint.Unit;
                datas.Add(new NPOIValue(sheetName, 15, columnIndex, sp1AvgResult.AverageString));
                datas.Add(new NPOIValue(sheetName, 15, columnIndex + 2, "Ω"));
                datas.Add(new NPOIValue(sheetName, 18, columnIndex, sp1AvgResult.CertificateValueString));
                datas.Add(new NPOIValue(sheetName, 18, columnIndex + 2, "Ω"));
                datas.Add(new NPOIValue(sheetName, 21, columnIndex, sp1AvgResult.ToleranceOfUncertaintyTest.BindingString));
                datas.Add(new NPOIValue(sheetName, 21, columnIndex + 2, ToleranceUnit));
                datas.Add(new NPOIValue(sheetName, 24, columnIndex, sp1AvgResult.UncertaintyTestErrorString));
                datas.Add(new NPOIValue(sheetName, 24, columnIndex + 2, sp1AvgResult.MaxUncertaintyTestUnitStr));

                // The round-trip index j is passed on as the helpers' group, so each round trip
                // owns one 70-wide block.
                for (int j = 0; j < sp1AvgResult.RoundTripSetPointData.Count; j++)
                {
                    int subColumnIndex = 27 + j * 70;
                    // Same value as columnIndex, recomputed for the block header.
                    int subColumnIndex1 = 6 + i * 6;
                    datas.Add(new NPOIValue(sheetName, subColumnIndex, subColumnIndex1, sp1AvgResult.TemperatureSetPoint.Value));
                    datas.Add(new NPOIValue(sheetName, subColumnIndex, subColumnIndex1 + 2, sp1AvgResult.TemperatureSetPoint.Unit));
                    // These four labels sit at second coordinate 3 with first coordinates 41 to 44
                    // for j = 0. They line up with offsets 11 to 14 of the test-point block, which
                    // starts at 30. The labels depend only on j, so every set point writes the
                    // same cells again.
                    datas.Add(new NPOIValue(sheetName, subColumnIndex + 14, 3, "Ω"));//Ω
                    datas.Add(new NPOIValue(sheetName, subColumnIndex + 15, 3, "Ω" + "/" + TemperatureUnit.ToString()));//Ω/T
                    datas.Add(new NPOIValue(sheetName, subColumnIndex + 16, 3, TemperatureUnit));
                    datas.Add(new NPOIValue(sheetName, subColumnIndex + 17, 3, "Ω"));

                    // Only the ascending half of the round trip is exported. It goes to both
                    // helpers with the same point and group.
                    RTDRoundTripSetPointData roundSetPointData = sp1AvgResult.RoundTripSetPointData[j] as RTDRoundTripSetPointData; ;

                    GetData_ReferenceInfo(datas, roundSetPointData.AscSetPointData, sheetName, i, j);
                    GetData_TestPointData(datas, roundSetPointData.AscSetPointData, sheetName, i, j);
                }
            }
            return datas;
        }
        /// <summary>
        /// Writes the reference instrument's details into the block at first coordinate 52 +
        /// 70·group, second coordinate 4 + 6·point. Values go at subIndex and units at subIndex +
        /// 4. For example, group 1 and point 0 give 122 and 4, with units at 8.
        /// </summary>
        protected List<NPOIValue> GetData_ReferenceInfo(List<NPOIValue> data, TemperatureSetPointDataBase sPBase, string sheetName, int point, int group)
        {
            RTDSetPointData sp = sPBase as RTDSetPointData;
            // All four variables cast the same indicator, and each type-specific block below runs
            // only when the cast to its type succeeds.
            var STC = sp.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as STCTechnicalIndicator;
            var BTC = sp.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as BTCTechnicalIndicator;
            var SPRT = sp.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as SPRTTechnicalIndicator;
            var RTD = sp.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as Cal2.MetrologyBase.TechnicalIndicator.RTDTechnicalIndicator;
            if (sp == null) return data;
            int columnIndex = 52 + group * 70;
            int subIndex = 4 + point * 6;
            data.Add(new NPOIValue(sheetName, columnIndex, subIndex, sp.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, columnIndex + 1, subIndex, sp.Reference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, columnIndex + 2, subIndex, sp.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, columnIndex + 3, subIndex, sp.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, columnIndex + 4, subIndex, sp.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, columnIndex + 5, subIndex, sp.Reference?.Model));
            data.Add(new NPOIValue(sheetName, columnIndex + 6, subIndex, sp.Reference?.TempSensorGraduation));
            // Null parts concatenate as empty strings. With no Reference this yields just "~".
            data.Add(new NPOIValue(sheetName, columnIndex + 7, subIndex, sp.Reference?.TempRange.Lower?.ToString() + "~" + sp.Reference?.TempRange.Upper?.ToString()));
            data.Add(new NPOIValue(sheetName, columnIndex + 7, subIndex + 4, sp.Reference?.TempRange.Unit));
            data.Add(new NPOIValue(sheetName, columnIndex + 8, subIndex, sp.Reference?.TempGrade));
            // Offsets 9 to 17 hold sensor-type coefficients: STC uses 9 to 12, BTC 9 to 13, SPRT 9
            // to 17, and RTD uses 9 and 12 to 15. Every STC and BTC value carries an mV unit.
            if (STC != null)
            {
                data.Add(new NPOIValue(sheetName, columnIndex + 9, subIndex, STC.Zinc));
                data.Add(new NPOIValue(sheetName, columnIndex + 9, subIndex + 4, "mV"));
                data.Add(new NPOIValue(sheetName, columnIndex + 10, subIndex, STC.Aluminum));
                data.Add(new NPOIValue(sheetName, columnIndex + 10, subIndex + 4, "mV"));
                data.Add(new NPOIValue(sheetName, columnIndex + 11, subIndex, STC.Antimony));
                data.Add(new NPOIValue(sheetName, columnIndex + 11, subIndex + 4, "mV"));
                data.Add(new NPOIValue(sheetName, columnIndex + 12, subIndex, STC.Copper));
                data.Add(new NPOIValue(sheetName, columnIndex + 12, subIndex + 4, "mV"));
            }
            if (BTC != null)
            {
                data.Add(new NPOIValue(sheetName, columnIndex + 9, subIndex, BTC.C1100));
                data.Add(new NPOIValue(sheetName, columnIndex + 9, subIndex + 4, "mV"));
                data.Add(new NPOIValue(sheetName, columnIndex + 10, subIndex, BTC.C1200));
                data.Add(new NPOIValue(sheetName, columnIndex + 10, subIndex + 4, "mV"));
                data.Add(new NPOIValue(sheetName, columnIndex + 11, subIndex, BTC.C1300));
                data.Add(new NPOIValue(sheetName, columnIndex + 11, subIndex + 4, "mV"));
                data.Add(new NPOIValue(sheetName, columnIndex + 12, subIndex, BTC.C1400));
                data.Add(new NPOIValue(sheetName, columnIndex + 12, subIndex + 4, "mV"));
                data.Add(new NPOIValue(sheetName, columnIndex + 13, subIndex, BTC.C1500));
                data.Add(new NPOIValue(sheetName, columnIndex + 13, subIndex + 4, "mV"));
            }
            if (SPRT != null)
            {
                data.Add(new NPOIValue(sheetName, columnIndex + 9, subIndex, SPRT.WireType.WireName));
                data.Add(new NPOIValue(sheetName, columnIndex + 10, subIndex, SPRT.a4));
                data.Add(new NPOIValue(sheetName, columnIndex + 11, subIndex, SPRT.b4));
                data.Add(new NPOIValue(sheetName, columnIndex + 12, subIndex, SPRT.a));
                data.Add(new NPOIValue(sheetName, columnIndex + 13, subIndex, SPRT.b));
                data.Add(new NPOIValue(sheetName, columnIndex + 14, subIndex, SPRT.Rtp));
                data.Add(new NPOIValue(sheetName, columnIndex + 15, subIndex, SPRT.W100));
                data.Add(new NPOIValue(sheetName, columnIndex + 16, subIndex, SPRT.LRType));
                data.Add(new NPOIValue(sheetName, columnIndex + 17, subIndex, SPRT.HRType));
            }
            if (RTD != null)
            {
                data.Add(new NPOIValue(sheetName, columnIndex + 9, subIndex, RTD.WireType.WireName));
                data.Add(new NPOIValue(sheetName, columnIndex + 12, subIndex, RTD.R0));
                data.Add(new NPOIValue(sheetName, columnIndex + 13, subIndex, RTD.a));
                data.Add(new NPOIValue(sheetName, columnIndex + 14, subIndex, RTD.b));
                data.Add(new NPOIValue(sheetName, columnIndex + 15, subIndex, RTD.c));

            }
            // Offsets 18 to 24 hold the set point's computed values, whatever the sensor type.
            data.Add(new NPOIValue(sheetName, columnIndex + 18, subIndex, sp.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, columnIndex + 18, subIndex + 4, sp.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, columnIndex + 19, subIndex, sp.RefDCValueString));
            // The unit is the reference's electrical unit per temperature unit, so TemperatureUnit
            // must already be set.
            data.Add(new NPOIValue(sheetName, columnIndex + 19, subIndex + 4, sp.NominalRefEValueUnitString + "/" + TemperatureUnit.ToString()));
            data.Add(new NPOIValue(sheetName, columnIndex + 20, subIndex, sp.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, columnIndex + 20, subIndex + 4, TemperatureUnit));
            data.Add(new NPOIValue(sheetName, columnIndex + 21, subIndex, sp.RealTemperatureDeviationString));
            // Deviation and correction share one offset, with the correction one step along the
            // second coordinate.
            data.Add(new NPOIValue(sheetName, columnIndex + 21, subIndex + 1, sp.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, columnIndex + 21, subIndex + 4, TemperatureUnit));
            data.Add(new NPOIValue(sheetName, columnIndex + 22, subIndex, sp.ERefCorrectionValue));
            data.Add(new NPOIValue(sheetName, columnIndex + 23, subIndex, sp.EUUTCorrectionValue));
            // The electrical reference's name is written only when one is assigned.
            if (sp.EReference != null)
            {
                data.Add(new NPOIValue(sheetName, columnIndex + 24, subIndex, sp.EReference.DeviceName));
            }
            return data;
        }
        /// <summary>
        /// Writes the readings block at first coordinate 30 + 70·group, second coordinate 4 +
        /// 6·point. For point 1 and group 0 that is (30, 10). The four data series fill subIndex to
        /// subIndex + 3.
        /// </summary>
        protected List<NPOIValue> GetData_TestPointData(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int point, int group)
        {
            int columnIndex = 30 + group * 70;
            int subIndex = 4 + point * 6;
            RTDSetPointData sp = sPBase as RTDSetPointData;
            if (sp == null) return data;
            // Reading i goes at offset i. The other three lists are indexed by the same i, so each
            // must be at least as long as RefData.
            for (int i = 0;
              i < sp.RefData.Count;
              i++)
            {
                data.Add(new NPOIValue(sheetName, columnIndex + i, subIndex, sp.RefData[i].BindingString));
                data.Add(new NPOIValue(sheetName, columnIndex + i, subIndex + 1, sp.RefElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, columnIndex + i, subIndex + 2, sp.CoolEndRefTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, columnIndex + i, subIndex + 3, sp.UUTData[i].BindingString));
            }
            // Averages sit at offset 10, so readings stay clear of them only while RefData has at
            // most ten entries.
            data.Add(new NPOIValue(sheetName, columnIndex + 10, subIndex, sp.RefAverageString));
            data.Add(new NPOIValue(sheetName, columnIndex + 10, subIndex + 1, sp.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, columnIndex + 10, subIndex + 2, sp.CoolEndRefTemperatureString));
            data.Add(new NPOIValue(sheetName, columnIndex + 10, subIndex + 3, sp.UUTAverageString));
            // Offsets 11 to 14 match the Ω, Ω/T, temperature and Ω labels written at second
            // coordinate 3 in GetData_TestDataInfo.
            data.Add(new NPOIValue(sheetName, columnIndex + 11, subIndex, sp.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, columnIndex + 12, subIndex, sp.NominalUUTDCString));
            data.Add(new NPOIValue(sheetName, columnIndex + 13, subIndex, sp.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, columnIndex + 14, subIndex, sp.eString));
            return data;
        }

        /// <summary>
        /// Returns an empty conclusion description for this export.
        /// </summary>
        protected override string GetConclusionDescription()
        {
            return string.Empty;
        }

    }
}
