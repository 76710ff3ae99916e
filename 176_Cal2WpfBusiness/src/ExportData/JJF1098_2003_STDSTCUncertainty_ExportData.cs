/*
 * Builds the list of spreadsheet cell writes (NPOIValue entries holding a sheet name, two
 * coordinates and a value) that export a thermocouple uncertainty calibration record into a
 * certificate template. The info-sheet methods extend the base-class lists with device,
 * configuration and result cells. GetData_TestDataInfo walks each set point and each round-trip
 * group, and hands the reference-device and reading blocks to two helpers that append into the
 * same list. Two unit properties are shared state: ToleranceUnit is set while configuration info
 * is gathered and read later by the result and test-data methods, and TemperatureUnit is set per
 * set point before the helpers read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.SpreadSheet.CertificateTemplate;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Business.ExportData
{
    class JJF1098_2003_STDSTCUncertainty_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// Row stride between consecutive set points; the layouts below place set point i at 5 + i
        /// * 6 or 3 + i * 6, so each point owns six rows.
        /// </summary>
        private const int POINTSPACE = 6;
        /// <summary>
        /// Column stride between round-trip groups; group j starts its set-point cells at 27 + 70j,
        /// its readings at 30 + 70j and its reference block at 52 + 70j, so all three share one
        /// 70-column band.
        /// </summary>
        private const int GROUPSPACE = 70;

        /// <summary>
        /// Set inside the set-point loop of GetData_TestDataInfo, so it holds the unit of the point
        /// currently being written and, after the loop, that of the last point.
        /// </summary>
        Unit _TemperatureUnit;
        public Unit TemperatureUnit
        {
            get { return _TemperatureUnit; }
            set { _TemperatureUnit = value; }
        }
        /// <summary>
        /// Written by GetInfo_CalibrationInfo_ConfigInfo and read by the result and test-data
        /// methods; until that method runs with a tolerance present, it keeps its default value.
        /// </summary>
        Unit _ToleranceUnit;
        public Unit ToleranceUnit
        {
            get { return _ToleranceUnit; }
            set { _ToleranceUnit = value; }
        }

        #region 信息表
        #region UUTInfo
        /// <summary>
        /// UUTHeader信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            List<NPOIValue> data = base.GetInfo_UUTInfo_UUTBaseInfo();
            UUTBaseInfo uut = CalRecord.UUTInfo;

            return data;
        }
        /// <summary>
        /// LCDInfo信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Starts from the base list and appends instrument-specific cells only when the
            // record's UUT info is an STDSTCInfo; any other type leaves the base cells unchanged.
            List<NPOIValue> data = base.GetInfo_UUTInfo_UUTIndexInfo();
            STDSTCInfo uut = CalRecord.UUTInfo as STDSTCInfo;
            if (uut != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 13, 3, uut.Accuracy.BindingAccuracy));
                data.Add(new NPOIValue(InfoSheetName, 13, 3, "S"));
                data.Add(new NPOIValue(InfoSheetName, 17, 3, uut.TCDiameter));
            }
            return data;
        }
        #endregion

        #region Calibration
        /// <summary>
        /// 配置信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            // Builds a fresh list instead of extending the base list, so only the cells added here
            // are produced for configuration info.
            List<NPOIValue> data = new List<NPOIValue>();

            STDSTC_UncertaintyTestData testData = TestData as STDSTC_UncertaintyTestData;
            // Point count, cycles and groups come from the uncertainty test's calibration profile
            // and go to three cells in the same second coordinate (15).
            data.Add(new NPOIValue(InfoSheetName, 3, 15, testData.TestItemOfUncertainty.CalibrationItemProfile.Points.Count));
            data.Add(new NPOIValue(InfoSheetName, 5, 15, testData.TestItemOfUncertainty.CalibrationItemProfile.Cycles));
            data.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfUncertainty.CalibrationItemProfile.Groups));

            // Tolerance cells are written only when the profile is a
            // TemperatureIndicatorCalibrationItem; for any other profile type ToleranceUnit is
            // left as it was.
            TemperatureIndicatorCalibrationItem calItem = testData.TestItemOfUncertainty.CalibrationItemProfile as TemperatureIndicatorCalibrationItem;
            if (calItem != null)
            {
                if (calItem.TemperatureTolerance != null)
                {
                    this.ToleranceUnit = calItem.TemperatureTolerance.Unit;
                    data.Add(new NPOIValue(InfoSheetName, 9, 15, calItem.TemperatureTolerance.Value));
                    data.Add(new NPOIValue(InfoSheetName, 11, 15, calItem.TemperatureTolerance.Unit));
                }
                // When both tolerances are present, the electrical entries are added after the
                // temperature ones at the same cells, and ToleranceUnit ends up as the electrical
                // unit.
                if (calItem.ElectricalTolerance != null)
                {
                    this.ToleranceUnit = calItem.ElectricalTolerance.Unit;
                    data.Add(new NPOIValue(InfoSheetName, 9, 15, calItem.ElectricalTolerance.Value));
                    data.Add(new NPOIValue(InfoSheetName, 11, 15, calItem.ElectricalTolerance.Unit));
                }
            }
            return data;
        }
        /// <summary>
        /// 结果信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Adds the overall tolerance, error and no-pass text to the base result cells,
            // labelling both tolerance and error with ToleranceUnit; nothing is added when
            // TestData is not STDSTC_UncertaintyTestData.
            List<NPOIValue> data = base.GetInfo_CalibrationResultInfo();
            STDSTC_UncertaintyTestData testData = TestData as STDSTC_UncertaintyTestData;
            if (testData != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 7, 39, testData.TestItemOfUncertainty.TestItemOfUncertaintyError.Tolerance.BindingString));
                data.Add(new NPOIValue(InfoSheetName, 9, 39, ToleranceUnit));
                data.Add(new NPOIValue(InfoSheetName, 11, 39, testData.TestItemOfUncertainty.TestItemOfUncertaintyError.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, 13, 39, ToleranceUnit));
                data.Add(new NPOIValue(InfoSheetName, 3, 41, testData.NoPassContent));
            }
            return data;
        }
        #endregion
        #endregion
        #region TestData
        /// <summary>
        /// 给NPOIValue
        /// </summary>
        /// <param name="testDataBase"></param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Fills row 2 with summary cells, then one six-row block per set point containing
            // per-point results and, for each round-trip group, the set point plus the reference
            // and reading blocks.
            List<NPOIValue> data = base.GetData_TestDataInfo(testDataBase, sheetName);
            STDSTC_UncertaintyTestData testData = testDataBase as STDSTC_UncertaintyTestData;
            data.Add(new NPOIValue(sheetName, 2, 7, testData.TestItemOfUncertainty.TestItemOfUncertaintyError.ErrorStr));
            data.Add(new NPOIValue(sheetName, 2, 9,  ToleranceUnit ));
            // GetCalItemSettingTxt is given the error item and its text is placed beside the error
            // and unit cells.
            data.Add(new NPOIValue(sheetName, 2, 11, GetCalItemSettingTxt(testData.TestItemOfUncertainty.TestItemOfUncertaintyError)));
            data.Add(new NPOIValue(sheetName, 2, 13, testData.NoPassContent));
            for (int i = 0; i < testData.TestItemOfUncertainty.SetPointDatas.Count; i++)
            {
                // Example: the third set point (i = 2) gives 5 + 12 = 17, so its summary values
                // sit on row 17 and their unit labels two rows below, on 19.
                int baseAddressRow = 5 + i * 6;
                STDSTCSetPointDataFinalResult uncertaintyData = testData.TestItemOfUncertainty.SetPointDatas[i] as STDSTCSetPointDataFinalResult;
                // TemperatureUnit must be updated here, before the inner loop, because the group
                // header and GetData_ReferenceInfo read it for this point's unit labels.
                this.TemperatureUnit = uncertaintyData.TemperatureSetPoint.Unit;
                // Average, certificate value, tolerance and error go to the fixed columns 15, 18,
                // 21 and 24, with each unit two rows below its value; the first two are labelled
                // in mV.
                data.Add(new NPOIValue(sheetName, 15, baseAddressRow + 0, uncertaintyData.AverageString));
                data.Add(new NPOIValue(sheetName, 15, baseAddressRow + 2, "mV"));
                data.Add(new NPOIValue(sheetName, 18, baseAddressRow + 0, uncertaintyData.CertificateValueString));
                data.Add(new NPOIValue(sheetName, 18, baseAddressRow + 2, "mV"));
                data.Add(new NPOIValue(sheetName, 21, baseAddressRow + 0, uncertaintyData.ToleranceOfUncertaintyTest.BindingString));
                data.Add(new NPOIValue(sheetName, 21, baseAddressRow + 2, ToleranceUnit));
                data.Add(new NPOIValue(sheetName, 24, baseAddressRow + 0, uncertaintyData.UncertaintyTestErrorString));
                data.Add(new NPOIValue(sheetName, 24, baseAddressRow + 2, uncertaintyData.MaxUncertaintyTestUnitStr));
                for (int j = 0; j < uncertaintyData.RoundTripSetPointData.Count; j++)
                {
                    // Example: group j = 1 gives 27 + 70 = 97, so this group's set point is
                    // written to column 97 and its header unit labels to 99, 111, 112 and 113.
                    int baseAddressColumn = 27 + j * GROUPSPACE;
                    int baseAddressRow_next = 5 + i * 6;
                    //标准器设定点，温度单位
                    data.Add(new NPOIValue(sheetName, baseAddressColumn, baseAddressRow_next, uncertaintyData.TemperatureSetPoint.Value));
                    data.Add(new NPOIValue(sheetName, baseAddressColumn, baseAddressRow_next + 2, uncertaintyData.TemperatureSetPoint.Unit));
                    //标准器设定点，mv单位
                    data.Add(new NPOIValue(sheetName, baseAddressColumn + 2, 2, "mV"));
                    //被检装置基准值列表
                    data.Add(new NPOIValue(sheetName, baseAddressColumn + 14, 2, "mV"));
                    data.Add(new NPOIValue(sheetName, baseAddressColumn + 15, 2, TemperatureUnit)); //计量值unit
                    data.Add(new NPOIValue(sheetName, baseAddressColumn + 16, 2, "mV"));
                    STDSTCRoundTripSetPointData roundTripData = uncertaintyData.RoundTripSetPointData[j] as STDSTCRoundTripSetPointData;
                    // Only the ascending half of each round trip is passed to the two helpers,
                    // which both use the point index i and group index j to place their blocks.
                    GetData_ReferenceInfo(data, roundTripData.AscSetPointData, sheetName, i, j);
                    GetData_TestPointData(data, roundTripData.AscSetPointData, sheetName, i, j);
                }
            }
            return data;
        }
        /// <summary>
        /// Writes one reference-device block for a point and group: identification fields in
        /// offsets 0–8, sensor indicator values in 9–13 and measured or derived values in 14–20.
        /// Values go on the base row and their units four rows lower. It returns the same list it
        /// was given.
        /// </summary>
        protected List<NPOIValue> GetData_ReferenceInfo(List<NPOIValue> data, TemperatureSetPointDataBase sPBase, string sheetName, int point, int group)
        {
            STDSTCSetPointData sp = sPBase as STDSTCSetPointData;
            // The same technical indicator is cast to both types, and whichever cast succeeds
            // decides which block fills offsets 9 onward; when Reference is null both are null.
            STCTechnicalIndicator stcTech = sp.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as STCTechnicalIndicator;
            BTCTechnicalIndicator btcTech = sp.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as BTCTechnicalIndicator;

            #region 被检内容
            if (sp == null)
                return data;
            // Example: point 2 in group 1 gives column 52 + 70 = 122 and row 3 + 12 = 15, with
            // unit labels on row 19.
            int baseAddressColumn = 52 + group * GROUPSPACE;
            int baseAddressRow = 3 + point * 6;

            data.Add(new NPOIValue(sheetName, baseAddressColumn, baseAddressRow, sp.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 1, baseAddressRow, sp.Reference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 2, baseAddressRow, sp.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 3, baseAddressRow, sp.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 4, baseAddressRow, sp.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 5, baseAddressRow, sp.Reference?.Model));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 6, baseAddressRow, sp.Reference?.TempSensorGraduation));
            // String concatenation treats nulls as empty text, so a missing Reference still yields
            // the cell "~" rather than failing.
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 7, baseAddressRow, sp.Reference?.TempRange.Lower + "~" + sp.Reference?.TempRange.Upper));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 7, baseAddressRow + 4, sp.Reference?.TempRange.Unit));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 8, baseAddressRow, sp.Reference?.TempGrade));
            // The STC block fills four columns (9–12) and the BTC block five (9–13), each value
            // labelled mV four rows below.
            if (stcTech != null)
            {
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 9, baseAddressRow, stcTech.Zinc));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 9, baseAddressRow + 4, "mV"));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 10, baseAddressRow, stcTech.Aluminum));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 10, baseAddressRow + 4, "mV"));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 11, baseAddressRow, stcTech.Antimony));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 11, baseAddressRow + 4, "mV"));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 12, baseAddressRow, stcTech.Copper));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 12, baseAddressRow + 4, "mV"));
            }
            if (btcTech != null)
            {
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 9, baseAddressRow, btcTech.C1100));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 9, baseAddressRow + 4, "mV"));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 10, baseAddressRow, btcTech.C1200));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 10, baseAddressRow + 4, "mV"));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 11, baseAddressRow, btcTech.C1300));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 11, baseAddressRow + 4, "mV"));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 12, baseAddressRow, btcTech.C1400));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 12, baseAddressRow + 4, "mV"));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 13, baseAddressRow, btcTech.C1500));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 13, baseAddressRow + 4, "mV"));
            }

            #endregion
            #region 计量值
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 14, baseAddressRow, sp.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 14, baseAddressRow + 4, sp.NominalRefEValueUnitString));

            data.Add(new NPOIValue(sheetName, baseAddressColumn + 15, baseAddressRow, sp.RefDCValueString));
            // The unit is formed from the nominal electrical unit text, a slash and the current
            // TemperatureUnit, giving a per-degree rate label for the DC value.
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 15, baseAddressRow + 4, sp.NominalRefEValueUnitString+"/"+ TemperatureUnit));

            data.Add(new NPOIValue(sheetName, baseAddressColumn + 16, baseAddressRow, sp.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 16, baseAddressRow + 4, TemperatureUnit));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 17, baseAddressRow, sp.RealTemperatureDeviationString));
            // The correction value shares the deviation's column one row lower, and both use the
            // unit label written at row +4.
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 17, baseAddressRow + 1, sp.RealTemperatureCorrectionValueString));

            data.Add(new NPOIValue(sheetName, baseAddressColumn + 17, baseAddressRow + 4, TemperatureUnit));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 18, baseAddressRow, sp.ERefCorrectionValue));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 18, baseAddressRow + 4, "mV"));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 19, baseAddressRow, sp.EUUTCorrectionValue));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 19, baseAddressRow + 4, "mV"));

            // The EReference name is optional and fills offset 20 only when that reference is set.
            if (sp.EReference != null)
            {
                data.Add(new NPOIValue(sheetName, baseAddressColumn + 20, baseAddressRow, sp.EReference.DeviceName));
            }
            #endregion
            return data;
        }
        /// <summary>
        /// Writes one reading block for a point and group. Each reading index i takes column base +
        /// i across six rows: reference value, reference electrical value, reference cold-end
        /// temperature, then the same three for the UUT. Averages go in offset 10 and computed
        /// values in 11–13. It returns the same list it was given.
        /// </summary>
        protected List<NPOIValue> GetData_TestPointData(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int point, int group)
        {
            // Example: point 2 in group 1 gives column 30 + 70 = 100 and row 15, so reading i
            // lands in column 100 + i on rows 15–20 and the averages in column 110.
            int baseAddressColumn = 30 + group * GROUPSPACE;
            int baseAddressRow = 3 + point * 6;
            STDSTCSetPointData sp = sPBase as STDSTCSetPointData;
            if (sp == null)
                return data;
            // The loop count comes from RefData alone, so the other five lists must hold at least
            // as many entries as RefData or indexing them throws.
            for (int i = 0; i < sp.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, baseAddressColumn + i, baseAddressRow, sp.RefData[i].BindingString));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + i, baseAddressRow + 1, sp.RefElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + i, baseAddressRow + 2, sp.CoolEndRefTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + i, baseAddressRow + 3, sp.UUTData[i].BindingString));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + i, baseAddressRow + 4, sp.UUTElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, baseAddressColumn + i, baseAddressRow + 5, sp.CoolEndUUTTemperatureData[i].BindingString));
            }
            #region 平均值
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 10, baseAddressRow, sp.RefAverageString));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 10, baseAddressRow + 1, sp.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 10, baseAddressRow + 2, sp.CoolEndRefTemperatureString));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 10, baseAddressRow + 3, sp.UUTAverageString));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 10, baseAddressRow + 4, sp.UUTElectricityAverageString));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 10, baseAddressRow + 5, sp.CoolEndUUTTemperatureString));
            #endregion

            #region 计算值
            // Computed values fill only the first row of the block, at offsets 11 to 13.
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 11, baseAddressRow, sp.DeltaString_e));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 12, baseAddressRow, sp.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, baseAddressColumn + 13, baseAddressRow, sp.eString));
            #endregion
            return data;
        }
        #endregion
        #region Conclusion
        /// <summary>
        /// 获取结论内容
        /// </summary>
        /// <returns></returns>
        protected override string GetConclusionDescription()
        {
            // This export returns an empty string, so no conclusion text is supplied from here.
            return string.Empty;
        }
        #endregion
    }
}
