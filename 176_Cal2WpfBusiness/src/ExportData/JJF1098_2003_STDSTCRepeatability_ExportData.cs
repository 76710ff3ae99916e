/*
 * Builds the cell list for a spreadsheet certificate of an STDSTC repeatability test, where each
 * NPOIValue names a sheet, a row, a column and a value. Info-sheet overrides fill the UUT,
 * configuration and result cells, starting from the base class's list wherever they call the base.
 * GetData_TestDataInfo writes one block of POINTSPACE rows per set point. For each round trip in a
 * point, it passes the ascending data to GetData_ReferenceInfo and GetData_TestPointData. Two unit
 * fields carry state between calls: ToleranceUnit is set while the configuration cells are written
 * and read by the result cells, and TemperatureUnit is set per set point before the reference
 * cells read it.
 */
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.Repeatability;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.SpreadSheet.CertificateTemplate;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using System;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Export mapping for the STDSTC repeatability test; every position is a fixed row and column
    /// pair, so the template sheet and these numbers must be changed together.
    /// </summary>
    internal class JJF1098_2003_STDSTCRepeatability_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// Shared state between the export methods rather than plain settings; each is written by
        /// one method and read by another.
        /// </summary>
        Unit _TemperatureUnit, _ToleranceUnit;

        public Unit TemperatureUnit
        {
            get { return _TemperatureUnit; }
            set { _TemperatureUnit = value; }
        }
        public Unit ToleranceUnit
        {
            get { return _ToleranceUnit; }
            set { _ToleranceUnit = value; }
        }

        /// <summary>
        /// Adds nothing of its own and returns the base class's UUT base-info cells as they are.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            var list=base.GetInfo_UUTInfo_UUTBaseInfo();
            var item=CalRecord.UUTInfo;
           
            return list;
            
        }

        /// <summary>
        /// The diameter and accuracy cells are added only when UUTInfo is an STDSTCInfo; for any
        /// other type the base list is returned as it is.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var list = base.GetInfo_UUTInfo_UUTIndexInfo();
            var item = CalRecord.UUTInfo as STDSTCInfo;
            if (item != null)
            {
                list.Add(new NPOIValue(InfoSheetName, 17, 3, item.TCDiameter));
                list.Add(new NPOIValue(InfoSheetName, 13, 3, item.Accuracy.BindingAccuracy));
            }  
            return list;
        }

        /// <summary>
        /// Rows per set-point block: point i starts at row 28 + i * 70, so the third point (i = 2)
        /// starts at row 168, and one block spans rows 28 to 97 for i = 0.
        /// </summary>
        const int POINTSPACE = 70;
        const int GROUPSPACE = 6;

        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            STDSTC_RepeatabilityTestData data = TestData as STDSTC_RepeatabilityTestData;

            // The row arithmetic resolves to rows 3, 5 and 7 of column 15 for point count, cycles
            // and groups.
            list.Add(new NPOIValue(InfoSheetName, 5 - 2, 15, data.TestItemOfRepeatability.CalibrationItemProfile.Points.Count));//校准点数

            list.Add(new NPOIValue(InfoSheetName, 7 - 2, 15, data.TestItemOfRepeatability.CalibrationItemProfile.Cycles));//个数
            list.Add(new NPOIValue(InfoSheetName, 9 - 2, 15, data.TestItemOfRepeatability.CalibrationItemProfile.Groups));//个数

            // If the profile is not a TemperatureIndicatorCalibrationItem, no tolerance cells are
            // written and ToleranceUnit keeps whatever value it already had.
            TemperatureIndicatorCalibrationItem profile = data.TestItemOfRepeatability.CalibrationItemProfile as TemperatureIndicatorCalibrationItem;
            if (profile != null)
            {
                if (profile.TemperatureTolerance != null)
                {
                    // Storing the unit here is what lets GetInfo_CalibrationResultInfo and
                    // GetData_TestDataInfo print the tolerance unit later, so this method has to
                    // run before them.
                    ToleranceUnit = profile.TemperatureTolerance.Unit;
                    list.Add(new NPOIValue(InfoSheetName, 9, 15, profile.TemperatureTolerance.Value));
                    list.Add(new NPOIValue(InfoSheetName, 11, 15, profile.TemperatureTolerance.Unit));
                }
                // Both tolerances write to the same cells; when both are present, the electrical
                // entries are added after the temperature ones and ToleranceUnit ends up holding
                // the electrical unit.
                if (profile.ElectricalTolerance != null)
                {
                    ToleranceUnit = profile.ElectricalTolerance.Unit;
                    list.Add(new NPOIValue(InfoSheetName, 9, 15, profile.ElectricalTolerance.Value));
                    list.Add(new NPOIValue(InfoSheetName, 11, 15, profile.ElectricalTolerance.Unit));
                }
            }
            return list;
        }

        /// <summary>
        /// Extends the base result cells with the repeatability error, its unit and the failure
        /// text, but only when TestData is the repeatability type.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> list = base.GetInfo_CalibrationResultInfo();

            STDSTC_RepeatabilityTestData data = TestData as STDSTC_RepeatabilityTestData;

            if (data != null)
            {
                list.Add(new NPOIValue(InfoSheetName, 7, 39, data.TestItemOfRepeatability.TestItemOfRepeatabilityError.ErrorStr));
                // Reads the unit saved during configuration export; if that method has not run,
                // this is the field's default value.
                list.Add(new NPOIValue(InfoSheetName, 9, 39, this.ToleranceUnit));
                list.Add(new NPOIValue(InfoSheetName, 3, 41, data.NoPassContent));
            }

            return list;
        }

        /// <summary>
        /// Fills one test-data sheet: a header row, then for each set point its nominal
        /// temperature, summary values, reference device details and per-round-trip readings.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var list = base.GetData_TestDataInfo(testDataBase, sheetName);
            STDSTC_RepeatabilityTestData data = testDataBase as STDSTC_RepeatabilityTestData;


            // Row 2 is the header row, with error, unit, setting text and failure text in columns
            // 7, 9, 11 and 13.
            list.Add(new NPOIValue(sheetName, 2, 7, data.TestItemOfRepeatability.TestItemOfRepeatabilityError.ErrorStr));
            list.Add(new NPOIValue(sheetName, 2, 9, this.ToleranceUnit));
            list.Add(new NPOIValue(sheetName, 2, 11, GetCalItemSettingTxt(data.TestItemOfRepeatability.TestItemOfRepeatabilityError)));
            list.Add(new NPOIValue(sheetName, 2, 13, data.NoPassContent));

            for (int i = 0; i < data.TestItemOfRepeatability.SetPointDatas.Count; i++)
            {
                // First row of this point's block, for example row 98 for i = 1; the summary rows
                // x + 22, x + 25 and x + 28 (50, 53, 56 for i = 0) sit between the readings and
                // the reference block that starts at x + 24 in GetData_ReferenceInfo's numbering.
                int x = 28 + i * POINTSPACE;

                STDSTCSetPointDataFinalResult point = data.TestItemOfRepeatability.SetPointDatas[i] as STDSTCSetPointDataFinalResult;
                // Must be set before GetData_ReferenceInfo runs for this point, because the
                // reference unit cells read TemperatureUnit; after the loop it holds the last
                // point's unit.
                TemperatureUnit = point.TemperatureSetPoint.Unit;

                list.Add(new NPOIValue(sheetName, x, 0, point.TemperatureSetPoint.Value));//标称温度
                list.Add(new NPOIValue(sheetName, x, 2, point.TemperatureSetPoint.Unit));

                list.Add(new NPOIValue(sheetName, x + 22, 1, point.AverageString));
                list.Add(new NPOIValue(sheetName, x + 22, 2, "mV"));
                list.Add(new NPOIValue(sheetName, x + 25, 1, point.RepeatabilityString));
                list.Add(new NPOIValue(sheetName, x + 25, 2, point.MaxRepeatabilityUnitStr));
                list.Add(new NPOIValue(sheetName, x + 28, 1, point.ToleranceOfRepeatability.BindingString));
                list.Add(new NPOIValue(sheetName, x + 28, 2, point.MaxRepeatabilityUnitStr));

                // The round-trip index j becomes the group argument, so each round trip gets its
                // own six-column band in the readings area.
                for (int j = 0; j < point.RoundTripSetPointData.Count; j++)
                {
                    STDSTCRoundTripSetPointData roundtrip = point.RoundTripSetPointData[j] as STDSTCRoundTripSetPointData;

                    // Reference cells depend only on the point index, so they are added again for
                    // every round trip and the list holds repeated entries at the same
                    // coordinates; only AscSetPointData is exported.
                    GetData_ReferenceInfo(list, roundtrip.AscSetPointData, sheetName, i);
                    GetData_TestPointData(list, roundtrip.AscSetPointData, sheetName, i, j);
                }
            }
             
            return list;

        }

        /// <summary>
        /// Writes the reference instrument and correction cells for one set point and returns the
        /// same list it was given, so callers may ignore the return value.
        /// </summary>
        protected List<NPOIValue> GetData_ReferenceInfo(List<NPOIValue> data, TemperatureSetPointDataBase sPBase, string sheetName, int point)
        {
            
            STDSTCSetPointData tS = sPBase as STDSTCSetPointData;

            // The null-conditional chain makes these lookups yield null instead of throwing when
            // tS or its Reference is null; each line casts the same indicator to one sensor type.
            STCTechnicalIndicator stc = tS?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as STCTechnicalIndicator;
            BTCTechnicalIndicator btc = tS?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as BTCTechnicalIndicator;
            SPRTTechnicalIndicator sprt = tS?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as SPRTTechnicalIndicator;
            RTDTechnicalIndicator rtd = tS?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as RTDTechnicalIndicator;

            // If the data is not STDSTCSetPointData, nothing is added.
            if (tS == null)
                return data;


            // Reference block for point 0 starts at row 52, which is 24 rows after the point's
            // nominal-temperature row at 28.
            int x = 52 + point * POINTSPACE;


            // Column 7 holds reference values; units go two columns to the right, in column 9.
            int g = 7;
            data.Add(new NPOIValue(sheetName, x, g, tS.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, x + 1, g, tS.Reference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, x + 2, g, tS.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, x + 3, g, tS.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, x + 4, g, tS.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, x + 5, g, tS.Reference?.Model));
            data.Add(new NPOIValue(sheetName, x + 6, g, tS.Reference?.TempSensorGraduation));
            // When Reference is null both operands are null, and string concatenation turns the
            // cell into just "~".
            data.Add(new NPOIValue(sheetName, x + 7, g, tS.Reference?.TempRange.Lower + "~" + tS.Reference?.TempRange.Upper));
            data.Add(new NPOIValue(sheetName, x + 7, g + 2, tS.Reference?.TempRange.Unit));
            data.Add(new NPOIValue(sheetName, x + 8, g, tS.Reference?.TempGrade));
            // Sensor-specific rows start at x + 9; each branch that applies also writes the
            // nominal unit at x - 23 (row 29 for point 0), just under the nominal temperature.
            if (stc != null)
            {
                data.Add(new NPOIValue(sheetName, x + 9, g, stc.Zinc));
                data.Add(new NPOIValue(sheetName, x + 9, g + 2, "mV"));
                data.Add(new NPOIValue(sheetName, x + 10, g, stc.Aluminum));
                data.Add(new NPOIValue(sheetName, x + 10, g + 2, "mV"));
                data.Add(new NPOIValue(sheetName, x + 11, g, stc.Antimony));
                data.Add(new NPOIValue(sheetName, x + 11, g + 2, "mV"));
                data.Add(new NPOIValue(sheetName, x + 12, g, stc.Copper));
                data.Add(new NPOIValue(sheetName, x + 12, g + 2, "mV"));
                // No branch matches for other indicator types, so row x - 23 then gets no unit
                // cell from this method.
                data.Add(new NPOIValue(sheetName, x - 23, 2, tS.NominalRefEValueUnitString));
            }
            if (btc != null)
            {
                data.Add(new NPOIValue(sheetName, x + 9, g, btc.C1100));
                data.Add(new NPOIValue(sheetName, x + 9, g + 2, "mV"));
                data.Add(new NPOIValue(sheetName, x + 10, g, btc.C1200));
                data.Add(new NPOIValue(sheetName, x + 10, g + 2, "mV"));
                data.Add(new NPOIValue(sheetName, x + 11, g, btc.C1300));
                data.Add(new NPOIValue(sheetName, x + 11, g + 2, "mV"));
                data.Add(new NPOIValue(sheetName, x + 12, g, btc.C1400));
                data.Add(new NPOIValue(sheetName, x + 12, g + 2, "mV"));
                data.Add(new NPOIValue(sheetName, x + 13, g, btc.C1500));
                data.Add(new NPOIValue(sheetName, x + 13, g + 2, "mV"));
                data.Add(new NPOIValue(sheetName, x - 23, 2, tS.NominalRefEValueUnitString));
            }
            if (sprt != null)
            {
                data.Add(new NPOIValue(sheetName, x + 9, g, sprt.WireType.WireName));
                data.Add(new NPOIValue(sheetName, x + 10, g, sprt.LRType));
                data.Add(new NPOIValue(sheetName, x + 11, g, sprt.HRType));
                data.Add(new NPOIValue(sheetName, x + 12, g, sprt.Rtp));
                data.Add(new NPOIValue(sheetName, x + 13, g, sprt.a));
                data.Add(new NPOIValue(sheetName, x + 14, g, sprt.a4));
                data.Add(new NPOIValue(sheetName, x + 15, g, sprt.b));
                data.Add(new NPOIValue(sheetName, x + 16, g, sprt.b4));
                data.Add(new NPOIValue(sheetName, x + 17, g, sprt.c));
                data.Add(new NPOIValue(sheetName, x + 18, g, sprt.d));
                data.Add(new NPOIValue(sheetName, x + 19, g, sprt.IsSmartSensor));
                data.Add(new NPOIValue(sheetName, x - 23, 2, tS.NominalRefEValueUnitString));
            }
            // The RTD branch leaves rows x + 10, x + 11 and x + 16 to x + 18 empty and lines up
            // its coefficient and smart-sensor rows with the SPRT layout.
            if (rtd != null)
            {
                data.Add(new NPOIValue(sheetName, x + 9, g, rtd.WireType.WireName));
                data.Add(new NPOIValue(sheetName, x + 12, g, rtd.R0));
                data.Add(new NPOIValue(sheetName, x + 13, g, rtd.a));
                data.Add(new NPOIValue(sheetName, x + 14, g, rtd.b));
                data.Add(new NPOIValue(sheetName, x + 15, g, rtd.c));
                data.Add(new NPOIValue(sheetName, x + 19, g, rtd.IsSmartSensor));
                data.Add(new NPOIValue(sheetName, x - 23, 2, tS.NominalRefEValueUnitString));
            }


            // These rows are written whatever the sensor type.
            data.Add(new NPOIValue(sheetName, x + 20, g, tS.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, x + 20, g + 2, tS.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, x + 21, g, tS.RefDCValueString));
            // Combined unit text, for example "mV" and "°C" give "mV/°C".
            data.Add(new NPOIValue(sheetName, x + 21, g + 2, tS.NominalRefEValueUnitString + "/" + TemperatureUnit));
            data.Add(new NPOIValue(sheetName, x + 22, g, tS.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, x + 22, g + 2, TemperatureUnit));
            data.Add(new NPOIValue(sheetName, x + 23, g, tS.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, x + 23, g + 1, tS.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, x + 23, g + 2, TemperatureUnit));
            data.Add(new NPOIValue(sheetName, x + 24, g, tS.ERefCorrectionValue));

            // Columns 13 and 15 (g + 6, g + 8) hold the UUT-side correction, nominal value and
            // sensitivity in rows x to x + 2.
            data.Add(new NPOIValue(sheetName, x, g + 6, tS.EUUTCorrectionValue));
            data.Add(new NPOIValue(sheetName, x, g + 8, (tS.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, x + 1, g + 6, tS.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, x + 1, g + 8, (tS.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, x + 2, g + 6, tS.NominalUUTDCString));
            // The sensitivity unit is always mV per the set point's own temperature unit, not the
            // TemperatureUnit field.
            data.Add(new NPOIValue(sheetName, x + 2, g + 8, "mV/" + tS.TemperatureSetPoint.Unit));

            // The second reference device's details are written only when it exists; otherwise
            // those five cells are left as the template has them.
            if (tS.EReference != null)
            {
                data.Add(new NPOIValue(sheetName, x + 18, g + 6, tS.EReference.DeviceName));
                data.Add(new NPOIValue(sheetName, x + 19, g + 6, tS.EReference.Manufacturer));
                data.Add(new NPOIValue(sheetName, x + 20, g + 6, tS.EReference.DeviceNo));
                data.Add(new NPOIValue(sheetName, x + 21, g + 6, tS.EReference.CertNo));
                data.Add(new NPOIValue(sheetName, x + 22, g + 6, tS.EReference.LabDeviceNo));
            }

            // These rows resolve to 41, 42 and 43 for point 0, inside the readings area written by
            // GetData_TestPointData.
            data.Add(new NPOIValue(sheetName, x - 11, 2, "mV"));
            data.Add(new NPOIValue(sheetName, x - 10, 2, "mV"));
            data.Add(new NPOIValue(sheetName, x - 9, 2, "mV"));

            return data;
        }

        /// <summary>
        /// Writes the raw readings and averages for one round trip of one set point; like
        /// GetData_ReferenceInfo it mutates and returns the given list.
        /// </summary>
        protected List<NPOIValue> GetData_TestPointData(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int point, int group)
        {
            // Readings start two rows below the nominal temperature row, at 30 + point * 70.
            int x = 30 + point * POINTSPACE;

            // Each round trip takes six columns, one per quantity; for point 1, group 2 this gives
            // x = 100, y = 15.
            int y = 3 + group*6;

            STDSTCSetPointData tS = sPBase as STDSTCSetPointData;


            if (tS == null)
                return data;

            // Reading i goes to row x + i, and every parallel list is indexed by RefData's
            // position, so each must be at least as long as RefData. Ten readings fill rows x to x
            // + 9 before the average row.
            for (int i = 0; i < tS.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, x + i, y, tS.RefData[i].BindingString));//标准值
                data.Add(new NPOIValue(sheetName, x + i, y + 1, tS.RefElectricityData[i].BindingString));//电阻
                data.Add(new NPOIValue(sheetName, x + i, y + 2, tS.CoolEndRefTemperatureData[i].BindingString));//冷端温度
                data.Add(new NPOIValue(sheetName, x + i, y + 3, tS.UUTData[i].BindingString));//被校值
                data.Add(new NPOIValue(sheetName, x + i, y + 4, tS.UUTElectricityData[i].BindingString));//被校仪表示值
                data.Add(new NPOIValue(sheetName, x + i, y + 5, tS.CoolEndUUTTemperatureData[i].BindingString));//冷端温度
            }
            // Average row, ten rows below the first reading.
            data.Add(new NPOIValue(sheetName, x + 10, y, tS.RefAverageString));//标准值
            data.Add(new NPOIValue(sheetName, x + 10, y + 1, tS.RefElectricityAverageString));//电阻
            data.Add(new NPOIValue(sheetName, x + 10, y + 2, tS.CoolEndRefTemperatureString));//冷端温度
            data.Add(new NPOIValue(sheetName, x + 10, y + 3, tS.UUTAverageString));//被校值
            data.Add(new NPOIValue(sheetName, x + 10, y + 4, tS.UUTElectricityAverageString));//被校仪表示值
            data.Add(new NPOIValue(sheetName, x + 10, y + 5, tS.CoolEndUUTTemperatureString));//冷端温度
            // Rows x + 11 to x + 13 use only the group's first column.
            data.Add(new NPOIValue(sheetName, x + 11, y, tS.NominalRefEValueString));//电阻
            data.Add(new NPOIValue(sheetName, x + 12, y, tS.DeltaString_e));
            data.Add(new NPOIValue(sheetName, x + 13, y, tS.eString));

            return data;
        }

        /// <summary>
        /// Leaves the conclusion text empty for this certificate.
        /// </summary>
        protected override string GetConclusionDescription()
        {
            return string.Empty;
        }

    }
}
