using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.SpreadSheet.CertificateTemplate;
using Selbera.Domain;
using Cal2.DomainModel.Calibration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.DomainModel.Calibration.TestData.Humiditys;
using Cal2.MetrologyBase.Humiditys;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.TestDataItemBase;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 标准：JJF 1098-2003 - 贵金属热电偶校准规范
    /// </summary>
    class JJF1098_2003_NobleMetalTCUncertainty_ExportData : TemperatureExportDataBase
    {
        public Unit TemperatureUnit { get; set; }

        public Unit ToleranceUnit { get; set; }

        private const int POINTSPACE = 6;

        private const int GROUPSPACE = 70;

        #region 基类重载

        protected override List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            List<NPOIValue> ret = base.GetInfo_UUTInfo_UUTBaseInfo();

            return ret;
        }

        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> ret = base.GetInfo_UUTInfo_UUTIndexInfo();

            TCInfo info = CalRecord.UUTInfo as TCInfo;

            // The accuracy and diameter cells are filled only when the instrument is a
            // thermocouple. Otherwise the base info is returned unchanged.
            if (info != null)
            {
                ret.Add(new NPOIValue(InfoSheetName, 13, 3, info.Accuracy.BindingAccuracy));
                ret.Add(new NPOIValue(InfoSheetName, 15, 3, info.TCDiameter));
            }

            return ret;
        }

        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> ret = new List<NPOIValue>();

            NobleMetalTC_UncertaintyTestData testData = TestData as NobleMetalTC_UncertaintyTestData;           

            // The counts written here are the profile's configured points, cycles and groups, not
            // the number of set points actually recorded.
            ret.Add(new NPOIValue(InfoSheetName, 3, 15, testData.TestItemOfUncertainty.CalibrationItemProfile.Points.Count));
            ret.Add(new NPOIValue(InfoSheetName, 5, 15, testData.TestItemOfUncertainty.CalibrationItemProfile.Cycles));
            ret.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfUncertainty.CalibrationItemProfile.Groups));

            TemperatureIndicatorCalibrationItem profile = testData.TestItemOfUncertainty.CalibrationItemProfile as TemperatureIndicatorCalibrationItem;

            if (profile != null)
            {
                if (profile.TemperatureTolerance != null)
                {
                    // ToleranceUnit is kept for the result and data sheets, which read it later.
                    // If this method has not run yet, those sheets get whatever value the property
                    // held before.
                    ToleranceUnit = profile.TemperatureTolerance.Unit;

                    ret.Add(new NPOIValue(InfoSheetName, 9, 15, profile.TemperatureTolerance.Value));
                    ret.Add(new NPOIValue(InfoSheetName, 11, 15, profile.TemperatureTolerance.Unit));
                }

                // Both tolerances write to the same two cells, so when both are set, the
                // electrical one wins, both for the cell values and for ToleranceUnit.
                if (profile.ElectricalTolerance != null)
                {
                    ToleranceUnit = profile.ElectricalTolerance.Unit;

                    ret.Add(new NPOIValue(InfoSheetName, 9, 15, profile.ElectricalTolerance.Value));
                    ret.Add(new NPOIValue(InfoSheetName, 11, 15, profile.ElectricalTolerance.Unit));
                }
            }

            return ret;
        }       

        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> ret = base.GetInfo_CalibrationResultInfo();

            NobleMetalTC_UncertaintyTestData testData = TestData as NobleMetalTC_UncertaintyTestData;
            if (testData != null)
            {
                ret.Add(new NPOIValue(InfoSheetName, 7, 39, testData.TestItemOfUncertainty.TestItemOfUncertaintyError.Tolerance.BindingString));
                // ToleranceUnit is the value left by
                // GetInfo_CalibrationInfo_CalibrationInfo_ConfigInfo, and it is null if no
                // tolerance was found there.
                ret.Add(new NPOIValue(InfoSheetName, 9, 39, ToleranceUnit));
                ret.Add(new NPOIValue(InfoSheetName, 11, 39, testData.TestItemOfUncertainty.TestItemOfUncertaintyError.ErrorStr));
                ret.Add(new NPOIValue(InfoSheetName, 13, 39, ToleranceUnit));
                
                // The no-pass text is written even when the result passed, so this cell holds
                // whatever NoPassContent contains.
                ret.Add(new NPOIValue(InfoSheetName, 3, 41, testData.NoPassContent));
            }      

            return ret;
        }

        protected override List<NPOIValue> GetData_TestDataInfo(Cal2.DomainModel.Calibration.TestData.TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> ret = base.GetData_TestDataInfo(testDataBase, sheetName);

            NobleMetalTC_UncertaintyTestData testData = testDataBase as NobleMetalTC_UncertaintyTestData;

            ret.Add(new NPOIValue(sheetName, 2, 8, testData.TestItemOfUncertainty.TestItemOfUncertaintyError.ErrorStr));
            ret.Add(new NPOIValue(sheetName, 2, 10, ToleranceUnit));
            ret.Add(new NPOIValue(sheetName, 2, 12, GetCalItemSettingTxt(testData.TestItemOfUncertainty.TestItemOfUncertaintyError)));
            ret.Add(new NPOIValue(sheetName, 2, 14, testData.NoPassContent));

            for (int i = 0; i < testData.TestItemOfUncertainty.SetPointDatas.Count; i++)
            {
                // Set points sit side by side every POINTSPACE positions, starting at 6. For
                // example, set point i = 2 starts at 6 + 2*6 = 18, and its unit goes two positions
                // further on, at 20.
                int j = POINTSPACE + i * POINTSPACE;

                NobleMetalTCSetPointDataFinalResult setPointDataFinalResult = testData.TestItemOfUncertainty.SetPointDatas[i] as NobleMetalTCSetPointDataFinalResult;
                // This is overwritten for every set point, so the last set point's unit is the one
                // left behind. It has to be assigned before the unit labels below and
                // GetData_ReferenceInfo, which both read it.
                TemperatureUnit = setPointDataFinalResult.TemperatureSetPoint.Unit;

                ret.Add(new NPOIValue(sheetName, 15, j, setPointDataFinalResult.AverageString));
                // The average and certificate values are always labelled "mV", whatever the
                // temperature unit.
                ret.Add(new NPOIValue(sheetName, 15, j + 2, "mV"));

                ret.Add(new NPOIValue(sheetName, 18, j, setPointDataFinalResult.CertificateValueString));
                ret.Add(new NPOIValue(sheetName, 18, j + 2, "mV"));

                ret.Add(new NPOIValue(sheetName, 21, j, setPointDataFinalResult.ToleranceOfUncertaintyTest.BindingString));
                ret.Add(new NPOIValue(sheetName, 21, j + 2, ToleranceUnit));

                ret.Add(new NPOIValue(sheetName, 24, j, setPointDataFinalResult.UncertaintyTestErrorString));
                // The error unit comes from the result itself, not from ToleranceUnit, so it can
                // differ from the tolerance unit on the row above.
                ret.Add(new NPOIValue(sheetName, 24, j + 2, setPointDataFinalResult.MaxUncertaintyTestUnitStr));    

                for (int k = 0; k < setPointDataFinalResult.RoundTripSetPointData.Count; k++)
                {
                    // Each cycle gets its own block, GROUPSPACE = 70 apart, starting at 27. For
                    // example, cycle k = 1 starts at 27 + 70 = 97. Inside a block, the readings
                    // start at +3 (30) and the reference details at +25 (52). Both use the same k,
                    // so the offsets line up.
                    int groupOri = 27 + k * GROUPSPACE;
                    int pointOri = POINTSPACE + i * POINTSPACE;

                    ret.Add(new NPOIValue(sheetName, groupOri, pointOri, setPointDataFinalResult.TemperatureSetPoint.Value));
                    ret.Add(new NPOIValue(sheetName, groupOri, pointOri + 2, setPointDataFinalResult.TemperatureSetPoint.Unit));

                    // These labels go in fixed column 3 beside the averages and derived rows. They
                    // are rewritten identically for every set point in the same cycle.
                    ret.Add(new NPOIValue(sheetName, groupOri + 14, 3, "mV"));
                    // The sensitivity label combines "mV" with the current TemperatureUnit. For
                    // example, °C gives "mV/°C".
                    ret.Add(new NPOIValue(sheetName, groupOri + 15, 3, "mV/" + TemperatureUnit.ToString()));
                    ret.Add(new NPOIValue(sheetName, groupOri + 16, 3, TemperatureUnit));
                    ret.Add(new NPOIValue(sheetName, groupOri + 17, 3, "mV"));

                    NobleMetalTCRoundTripSetPointData nobleMetalTCRoundTripSetPointData = setPointDataFinalResult.RoundTripSetPointData[k] as NobleMetalTCRoundTripSetPointData;

                    // Only the ascending half of each round trip is exported, both the reference
                    // details and the readings.
                    GetData_ReferenceInfo(ret, nobleMetalTCRoundTripSetPointData.AscSetPointData, sheetName, i, k);
                    GetData_TestPointData(ret, nobleMetalTCRoundTripSetPointData.AscSetPointData, sheetName, i, k);
                }
            }

            return ret;
        }

        protected List<NPOIValue> GetData_ReferenceInfo(List<NPOIValue> data, TemperatureSetPointDataBase sPBase, string sheetName, int point, int group)
        {
            NobleMetalTCSetPointData nobleMetalTCSetPointData = sPBase as NobleMetalTCSetPointData;

            // The same indicator is fetched four times and tried as each sensor type. Every branch
            // below writes its own layout into the shared positions k + 9 onward, so which
            // positions get filled depends on the indicator's runtime type.
            STCTechnicalIndicator STCTechnicalIndicator = nobleMetalTCSetPointData.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as STCTechnicalIndicator;
            BTCTechnicalIndicator BTCTechnicalIndicator = nobleMetalTCSetPointData.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as BTCTechnicalIndicator;
            SPRTTechnicalIndicator SPRTTechnicalIndicator = nobleMetalTCSetPointData.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as SPRTTechnicalIndicator;
            RTDTechnicalIndicator RTDTechnicalIndicator = nobleMetalTCSetPointData.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as RTDTechnicalIndicator;

            if (nobleMetalTCSetPointData != null)
            {              
                // The reference-standard block is 25 positions long, k through k + 24. It shares
                // the same 4 + 6*point origin as the readings.
                int k = 52 + group * GROUPSPACE;//基准标准器标证信息
                int j = 4 + point * POINTSPACE;
                data.Add(new NPOIValue(sheetName, k, j, nobleMetalTCSetPointData.Reference?.DeviceName));
                data.Add(new NPOIValue(sheetName, k + 1, j, nobleMetalTCSetPointData.Reference?.Manufacturer));
                data.Add(new NPOIValue(sheetName, k + 2, j, nobleMetalTCSetPointData.Reference?.DeviceNo));
                data.Add(new NPOIValue(sheetName, k + 3, j, nobleMetalTCSetPointData.Reference?.CertNo));
                data.Add(new NPOIValue(sheetName, k + 4, j, nobleMetalTCSetPointData.Reference?.LabDeviceNo));
                data.Add(new NPOIValue(sheetName, k + 5, j, nobleMetalTCSetPointData.Reference?.Model));
                data.Add(new NPOIValue(sheetName, k + 6, j, nobleMetalTCSetPointData.Reference?.TempSensorGraduation));
                // When Reference is null, the range text becomes just "~", because a null
                // concatenates as empty.
                data.Add(new NPOIValue(sheetName, k + 7, j, nobleMetalTCSetPointData.Reference?.TempRange.Lower + "~" + nobleMetalTCSetPointData.Reference?.TempRange.Upper));
                data.Add(new NPOIValue(sheetName, k + 7, j + 4, nobleMetalTCSetPointData.Reference?.TempRange.Unit));
                data.Add(new NPOIValue(sheetName, k + 8, j, nobleMetalTCSetPointData.Reference?.TempGrade));

                if (STCTechnicalIndicator != null)
                {
                    data.Add(new NPOIValue(sheetName, k + 9, j, STCTechnicalIndicator.Zinc));
                    data.Add(new NPOIValue(sheetName, k + 9, j + 4, "mV"));
                    data.Add(new NPOIValue(sheetName, k + 10, j, STCTechnicalIndicator.Aluminum));
                    data.Add(new NPOIValue(sheetName, k + 10, j + 4, "mV"));
                    data.Add(new NPOIValue(sheetName, k + 11, j, STCTechnicalIndicator.Antimony));
                    data.Add(new NPOIValue(sheetName, k + 11, j + 4, "mV"));
                    data.Add(new NPOIValue(sheetName, k + 12, j, STCTechnicalIndicator.Copper));
                    data.Add(new NPOIValue(sheetName, k + 12, j + 4, "mV"));
                }

                if (BTCTechnicalIndicator != null)
                {
                    data.Add(new NPOIValue(sheetName, k + 9, j, BTCTechnicalIndicator.C1100));
                    data.Add(new NPOIValue(sheetName, k + 9, j + 4, "mV"));
                    data.Add(new NPOIValue(sheetName, k + 10, j, BTCTechnicalIndicator.C1200));
                    data.Add(new NPOIValue(sheetName, k + 10, j + 4, "mV"));
                    data.Add(new NPOIValue(sheetName, k + 11, j, BTCTechnicalIndicator.C1300));
                    data.Add(new NPOIValue(sheetName, k + 11, j + 4, "mV"));
                    data.Add(new NPOIValue(sheetName, k + 12, j, BTCTechnicalIndicator.C1400));
                    data.Add(new NPOIValue(sheetName, k + 12, j + 4, "mV"));
                    data.Add(new NPOIValue(sheetName, k + 13, j, BTCTechnicalIndicator.C1500));
                    data.Add(new NPOIValue(sheetName, k + 13, j + 4, "mV"));
                }

                if (SPRTTechnicalIndicator != null)
                {
                    data.Add(new NPOIValue(sheetName, k + 9, j, SPRTTechnicalIndicator.WireType.WireName));
                    data.Add(new NPOIValue(sheetName, k + 10, j, SPRTTechnicalIndicator.a4));
                    data.Add(new NPOIValue(sheetName, k + 11, j, SPRTTechnicalIndicator.b4));
                    data.Add(new NPOIValue(sheetName, k + 12, j, SPRTTechnicalIndicator.a));
                    data.Add(new NPOIValue(sheetName, k + 13, j, SPRTTechnicalIndicator.b));
                    data.Add(new NPOIValue(sheetName, k + 14, j, SPRTTechnicalIndicator.Rtp));
                    data.Add(new NPOIValue(sheetName, k + 15, j, SPRTTechnicalIndicator.W100));
                    data.Add(new NPOIValue(sheetName, k + 16, j, SPRTTechnicalIndicator.LRType));
                    data.Add(new NPOIValue(sheetName, k + 17, j, SPRTTechnicalIndicator.HRType));
                }

                if (RTDTechnicalIndicator != null)
                {
                    data.Add(new NPOIValue(sheetName, k + 9, j, RTDTechnicalIndicator.WireType.WireName));
                    // RTD data leaves k + 10 and k + 11 empty. Its coefficients sit at the same
                    // positions the SPRT branch uses for a, b and Rtp.
                    data.Add(new NPOIValue(sheetName, k + 12, j, RTDTechnicalIndicator.R0));
                    data.Add(new NPOIValue(sheetName, k + 13, j, RTDTechnicalIndicator.a));
                    data.Add(new NPOIValue(sheetName, k + 14, j, RTDTechnicalIndicator.b));
                    data.Add(new NPOIValue(sheetName, k + 15, j, RTDTechnicalIndicator.c));
                }

                data.Add(new NPOIValue(sheetName, k + 18, j, nobleMetalTCSetPointData.NominalRefEValueString));
                data.Add(new NPOIValue(sheetName, k + 18, j + 4, nobleMetalTCSetPointData.NominalRefEValueUnitString));
                data.Add(new NPOIValue(sheetName, k + 19, j, nobleMetalTCSetPointData.RefDCValueString));
                // The sensitivity unit is built as emf unit per temperature unit. For example,
                // with "mV" and °C this gives "mV/°C".
                data.Add(new NPOIValue(sheetName, k + 19, j + 4, nobleMetalTCSetPointData.NominalRefEValueUnitString + "/" + TemperatureUnit.ToString()));
                data.Add(new NPOIValue(sheetName, k + 20, j, nobleMetalTCSetPointData.RealTemperatureString));
                data.Add(new NPOIValue(sheetName, k + 20, j + 4, TemperatureUnit));
                data.Add(new NPOIValue(sheetName, k + 21, j, nobleMetalTCSetPointData.RealTemperatureDeviationString));
                // Deviation and correction share one position group, side by side, with their
                // common unit four positions along.
                data.Add(new NPOIValue(sheetName, k + 21, j + 1, nobleMetalTCSetPointData.RealTemperatureCorrectionValueString));
                data.Add(new NPOIValue(sheetName, k + 21, j + 4, TemperatureUnit));
                data.Add(new NPOIValue(sheetName, k + 22, j, nobleMetalTCSetPointData.ERefCorrectionValue));
                data.Add(new NPOIValue(sheetName, k + 23, j, nobleMetalTCSetPointData.EUUTCorrectionValue));

                // The emf reference device name is written only when one was used. Otherwise
                // position k + 24 stays as the template left it.
                if (nobleMetalTCSetPointData.EReference != null)
                {
                    data.Add(new NPOIValue(sheetName, k + 24, j, nobleMetalTCSetPointData.EReference.DeviceName));
                }

                return data;
            }

            return data;
        }

        protected List<NPOIValue> GetData_TestPointData(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int point, int group)
        {
            // Readings fill ten positions, i through i + 9. The averages follow at i + 10 and the
            // derived values at i + 11 to i + 14. For cycle 0 that means readings at 30–39,
            // averages at 40 and derived values at 41–44. Those are the same positions that get
            // the "mV" and unit labels at groupOri + 14 to + 17.
            int i = 30 + group * GROUPSPACE;//测试点数据开始
            // The readings block starts two positions before the set-point origin, at 4 + 6*point,
            // and uses six adjacent positions per set point: reference, reference emf, reference
            // cold end, UUT, UUT emf, UUT cold end. For example, point 1 uses 10 to 15.
            int j = 4 + point * POINTSPACE;

            NobleMetalTCSetPointData nobleMetalTCSetPointData = sPBase as NobleMetalTCSetPointData;
            // Anything that is not a noble-metal set point adds nothing and returns the list
            // unchanged.
            if (nobleMetalTCSetPointData == null) return data;

            // The loop length comes from RefData alone. The other five lists are read at the same
            // index, so each must hold at least RefData.Count entries. Otherwise the indexer
            // throws ArgumentOutOfRangeException.
            for (int k = 0; k < nobleMetalTCSetPointData.RefData.Count; k++)
            {
                data.Add(new NPOIValue(sheetName, i + k, j, nobleMetalTCSetPointData.RefData[k].BindingString));
                data.Add(new NPOIValue(sheetName, i + k, j + 1, nobleMetalTCSetPointData.RefElectricityData[k].BindingString));
                data.Add(new NPOIValue(sheetName, i + k, j + 2, nobleMetalTCSetPointData.CoolEndRefTemperatureData[k].BindingString));
                data.Add(new NPOIValue(sheetName, i + k, j + 3, nobleMetalTCSetPointData.UUTData[k].BindingString));
                data.Add(new NPOIValue(sheetName, i + k, j + 4, nobleMetalTCSetPointData.UUTElectricityData[k].BindingString));
                data.Add(new NPOIValue(sheetName, i + k, j + 5, nobleMetalTCSetPointData.CoolEndUUTTemperatureData[k].BindingString));
            }

            data.Add(new NPOIValue(sheetName, i + 10, j, nobleMetalTCSetPointData.RefAverageString));
            data.Add(new NPOIValue(sheetName, i + 10, j + 1, nobleMetalTCSetPointData.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, i + 10, j + 2, nobleMetalTCSetPointData.CoolEndRefTemperatureString));
            data.Add(new NPOIValue(sheetName, i + 10, j + 3, nobleMetalTCSetPointData.UUTAverageString));
            data.Add(new NPOIValue(sheetName, i + 10, j + 4, nobleMetalTCSetPointData.UUTElectricityAverageString));
            data.Add(new NPOIValue(sheetName, i + 10, j + 5, nobleMetalTCSetPointData.CoolEndUUTTemperatureString));

            data.Add(new NPOIValue(sheetName, i + 11, j, nobleMetalTCSetPointData.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, i + 12, j, nobleMetalTCSetPointData.NominalUUTDCString));
            data.Add(new NPOIValue(sheetName, i + 13, j, nobleMetalTCSetPointData.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, i + 14, j, nobleMetalTCSetPointData.eString));

            return data;
        }
        #endregion 基类重载

        protected override string GetConclusionDescription()
        {
            // This certificate carries no conclusion description text.
            return string.Empty;
        }

    }
}
