/*
 * Builds the list of NPOIValue cell writes (sheet, row, column, value) that fill a spreadsheet
 * certificate template from a thermocouple repeatability calibration record. The info-sheet
 * overrides add UUT index, configuration and result cells, mostly on top of what the base exporter
 * produces. GetData_TestDataInfo gives each set point a 70-row block on the data sheet and calls
 * GetData_ReferenceInfo and GetData_TestPointData once per round trip. Two units are shared as
 * state between these calls. ToleranceUnit is assigned in GetInfo_CalibrationInfo_ConfigInfo and
 * read by the result and data methods, so the order of calls matters. TemperatureUnit is assigned
 * per set point just before the reference block reads it.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.SpreadSheet.CertificateTemplate;
using Selbera.Domain;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// JJF1098-2003金属温度电偶示值重复性校准
    /// </summary>
    internal class JJF1098_2003_CheapMetalTCRepeatability_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// Holds the unit of the set point being written; GetData_TestDataInfo overwrites it on
        /// every set point, so GetData_ReferenceInfo always sees the current point's unit.
        /// </summary>
        private Unit _TemperatureUnit;

        /// <summary>
        /// Assigned only in GetInfo_CalibrationInfo_ConfigInfo; until then, cells written from
        /// ToleranceUnit get the field's default value.
        /// </summary>
        private Unit _ToleranceUnit;

        /// <summary>
        /// Rows per set point block on the data sheet: point 0 begins at row 28, point 1 at row 98,
        /// point 2 at row 168.
        /// </summary>
        private const int POINTSPACE = 70;

        /// <summary>
        /// Matches the six columns per round-trip group in GetData_TestPointData, which writes the
        /// literal 6 rather than this constant.
        /// </summary>
        private const int GROUPSPACE = 6;

        /// <summary>
        /// 测试项目的温度单位
        /// </summary>
        public Unit TemperatureUnit
        {
            get { return this._TemperatureUnit; }
            set { this._TemperatureUnit = value; }
        }

        /// <summary>
        /// 误差、重复性等的单位
        /// </summary>
        public Unit ToleranceUnit
        {
            get { return this._ToleranceUnit; }
            set { this._ToleranceUnit = value; }
        }

        /// <summary>
        /// 获取UUT基本信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            // Returns the base cells with nothing added.
            var value = base.GetInfo_UUTInfo_UUTBaseInfo();

            UUTBaseInfo uutBaseInfo = this.CalRecord.UUTInfo;

            return value;
        }

        /// <summary>
        /// 获取UUT的指示值信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var value = base.GetInfo_UUTInfo_UUTIndexInfo();
            // Only a TCInfo UUT adds the diameter (row 17) and binding accuracy (row 13) in column
            // 3; any other UUT type keeps just the base cells.
            var temp = this.CalRecord.UUTInfo as TCInfo;
            if (temp != null)
            {
                value.Add(new NPOIValue(InfoSheetName, 17, 3, temp.TCDiameter));
                value.Add(new NPOIValue(InfoSheetName, 13, 3, temp.Accuracy.BindingAccuracy));
            }
            return value;
        }

        /// <summary>
        /// 获取配置信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            // Starts from an empty list instead of the base result, so only the cells added here
            // are exported for configuration.
            List<NPOIValue> value = new List<NPOIValue>();
            // Assumes TestData is a CheapMetalTC_RepeatabilityTestData; the as-cast gives null for
            // any other type, and the next line dereferences it without a check.
            var testData = this.TestData as CheapMetalTC_RepeatabilityTestData;
            // Point count, cycles and groups go to column 15 at rows 3, 5 and 7.
            value.Add(new NPOIValue(InfoSheetName, 3, 15, testData.TestItemOfRepeatability.CalibrationItemProfile.Points.Count));
            value.Add(new NPOIValue(InfoSheetName, 5, 15, testData.TestItemOfRepeatability.CalibrationItemProfile.Cycles));
            value.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfRepeatability.CalibrationItemProfile.Groups));

            var calItemTempIndex = testData.TestItemOfRepeatability.CalibrationItemProfile as Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureIndicatorCalibrationItem;
            if (calItemTempIndex != null)
            {
                // Both tolerance branches target the same cells (rows 9 and 11). When both
                // tolerances exist, both sets of cells are added, and ToleranceUnit ends up with
                // the electrical unit because that branch runs second.
                if (calItemTempIndex.TemperatureTolerance != null)
                {
                    ToleranceUnit = calItemTempIndex.TemperatureTolerance.Unit;
                    value.Add(new NPOIValue(InfoSheetName, 9, 15, calItemTempIndex.TemperatureTolerance.Value));
                    value.Add(new NPOIValue(InfoSheetName, 11, 15, calItemTempIndex.TemperatureTolerance.Unit));
                }
                if (calItemTempIndex.ElectricalTolerance != null)
                {
                    ToleranceUnit = calItemTempIndex.ElectricalTolerance.Unit;
                    value.Add(new NPOIValue(InfoSheetName, 9, 15, calItemTempIndex.ElectricalTolerance.Value));
                    value.Add(new NPOIValue(InfoSheetName, 11, 15, calItemTempIndex.ElectricalTolerance.Unit));
                }
            }

            return value;
        }

        /// <summary>
        /// 获取校准结果信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Adds the repeatability error string, the tolerance unit and the failure text to
            // column 39/41. ToleranceUnit is only meaningful here if the config method has already
            // run.
            List<NPOIValue> value = base.GetInfo_CalibrationResultInfo();
            var testData = this.TestData as CheapMetalTC_RepeatabilityTestData;
            if (testData != null)
            {
                value.Add(new NPOIValue(InfoSheetName, 7, 39, testData.TestItemOfRepeatability.TestItemOfRepeatabilityError.ErrorStr));
                value.Add(new NPOIValue(InfoSheetName, 9, 39, ToleranceUnit));
                value.Add(new NPOIValue(InfoSheetName, 3, 41, testData.NoPassContent));
            }
            return value;
        }

        /// <summary>
        /// 获取校准点数据
        /// </summary>
        /// <param name="testDataBase"></param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Row 2 of the data sheet carries the overall error, its unit, the setting text and
            // the failure text in columns 5, 7, 9 and 11.
            List<NPOIValue> value = base.GetData_TestDataInfo(testDataBase, sheetName);
            var testData = testDataBase as CheapMetalTC_RepeatabilityTestData;
            value.Add(new NPOIValue(sheetName, 2, 5, testData.TestItemOfRepeatability.TestItemOfRepeatabilityError.ErrorStr));
            value.Add(new NPOIValue(sheetName, 2, 7, ToleranceUnit));
            value.Add(new NPOIValue(sheetName, 2, 9, GetCalItemSettingTxt(testData.TestItemOfRepeatability.TestItemOfRepeatabilityError)));
            value.Add(new NPOIValue(sheetName, 2, 11, testData.NoPassContent));
            for (int i = 0; i < testData.TestItemOfRepeatability.SetPointDatas.Count; i++)
            {
                // Base row of set point i. For i = 1 this gives 28 + 70 = 98: the set point goes
                // at 98, the average at 120, ΔEr at 123 and Er at 126.
                var count = 28 + i * POINTSPACE;
                var setPointData = testData.TestItemOfRepeatability.SetPointDatas[i] as CheapMetalTCSetPointDataFinalResult;
                // Must be set before the inner loop, because GetData_ReferenceInfo builds its unit
                // labels from TemperatureUnit.
                TemperatureUnit = setPointData.TemperatureSetPoint.Unit;
                //温度点
                value.Add(new NPOIValue(sheetName, count, 0, setPointData.TemperatureSetPoint.Value));
                value.Add(new NPOIValue(sheetName, count, 2, setPointData.TemperatureSetPoint.Unit));
                //平均值
                value.Add(new NPOIValue(sheetName, count + 22, 1, setPointData.AverageString));
                // The average unit is written as a fixed "mV", not taken from the data.
                value.Add(new NPOIValue(sheetName, count + 22, 2, "mV"));
                //ΔEr
                value.Add(new NPOIValue(sheetName, count + 25, 1, setPointData.RepeatabilityString));
                value.Add(new NPOIValue(sheetName, count + 25, 2, setPointData.MaxRepeatabilityUnitStr));
                //Er
                value.Add(new NPOIValue(sheetName, count + 28, 1, setPointData.ToleranceOfRepeatability.BindingString));
                value.Add(new NPOIValue(sheetName, count + 28, 2, setPointData.MaxRepeatabilityUnitStr));
                //数据
                for (int j = 0; j < setPointData.RoundTripSetPointData.Count; j++)
                {
                    var roundTripSetPointData = setPointData.RoundTripSetPointData[j] as CheapMetalTCRoundTripSetPointData;
                    //标准温度数据
                    GetData_ReferenceInfo(value, roundTripSetPointData.AscSetPointData, sheetName, i);
                    //校准点数据
                    GetData_TestPointData(value, roundTripSetPointData.AscSetPointData, sheetName, i, j);
                }
            }
            return value;
        }

        /// <summary>
        /// 获取标准器信息
        /// </summary>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        protected List<NPOIValue> GetData_ReferenceInfo(
            List<NPOIValue> data,
            TemperatureSetPointDataBase sPBase,
            string sheetName,
            int point)
        {
            var csPBase = sPBase as CheapMetalTCSetPointData;
            // The null-conditional chain makes all four indicators null when the set point data or
            // its Reference is null. Each cast keeps the indicator only if it is of that sensor
            // type.
            var tcTI = csPBase?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as STCTechnicalIndicator;
            var BTCTI = csPBase?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as BTCTechnicalIndicator;
            var SPRTTI = csPBase?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as SPRTTechnicalIndicator;
            var RTDTI = csPBase?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as RTDTechnicalIndicator;

            if (csPBase == null)
                return data;
            //标准数据名称+标准器信息（名称、编号、分度号）
            int i = 52 + point * POINTSPACE;
            int j = 7;
            data.Add(new NPOIValue(sheetName, i, j, csPBase.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, i + 1, j, csPBase.Reference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, i + 2, j, csPBase.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, i + 3, j, csPBase.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, i + 4, j, csPBase.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, i + 5, j, csPBase.Reference?.Model));
            data.Add(new NPOIValue(sheetName, i + 6, j, csPBase.Reference?.TempSensorGraduation));
            // C# concatenation treats null as empty, so a missing Reference writes "~" rather than
            // throwing.
            data.Add(new NPOIValue(sheetName, i + 7, j, csPBase.Reference?.TempRange.Lower + "~" + csPBase.Reference?.TempRange.Upper));
            data.Add(new NPOIValue(sheetName, i + 7, j + 2, csPBase.Reference?.TempRange.Unit));
            data.Add(new NPOIValue(sheetName, i + 8, j, csPBase.Reference?.TempGrade));
            // Each sensor-type section fills rows from i+9 and writes the reference emf unit to
            // column 2 at i-23, which is row 29 for point 0. STC uses four rows (i+9 to i+12) and
            // BTC uses five.
            if (tcTI != null)
            {
                data.Add(new NPOIValue(sheetName, i + 9, j, tcTI.Zinc));
                data.Add(new NPOIValue(sheetName, i + 9, j + 2, "mV"));
                data.Add(new NPOIValue(sheetName, i + 10, j, tcTI.Aluminum));
                data.Add(new NPOIValue(sheetName, i + 10, j + 2, "mV"));
                data.Add(new NPOIValue(sheetName, i + 11, j, tcTI.Antimony));
                data.Add(new NPOIValue(sheetName, i + 11, j + 2, "mV"));
                data.Add(new NPOIValue(sheetName, i + 12, j, tcTI.Copper));
                data.Add(new NPOIValue(sheetName, i + 12, j + 2, "mV"));
                data.Add(new NPOIValue(sheetName, i - 23, 2, csPBase.NominalRefEValueUnitString));
            }

            if (BTCTI != null)
            {
                data.Add(new NPOIValue(sheetName, i + 9, j, BTCTI.C1100));
                data.Add(new NPOIValue(sheetName, i + 9, j + 2, "mV"));
                data.Add(new NPOIValue(sheetName, i + 10, j, BTCTI.C1200));
                data.Add(new NPOIValue(sheetName, i + 10, j + 2, "mV"));
                data.Add(new NPOIValue(sheetName, i + 11, j, BTCTI.C1300));
                data.Add(new NPOIValue(sheetName, i + 11, j + 2, "mV"));
                data.Add(new NPOIValue(sheetName, i + 12, j, BTCTI.C1400));
                data.Add(new NPOIValue(sheetName, i + 12, j + 2, "mV"));
                data.Add(new NPOIValue(sheetName, i + 13, j, BTCTI.C1500));
                data.Add(new NPOIValue(sheetName, i + 13, j + 2, "mV"));
                data.Add(new NPOIValue(sheetName, i - 23, 2, csPBase.NominalRefEValueUnitString));
            }

            // SPRT uses rows i+9 through i+19, ending just before the shared rows that start at
            // i+20.
            if (SPRTTI != null)
            {
                data.Add(new NPOIValue(sheetName, i + 9, j, SPRTTI.WireType.WireName));
                data.Add(new NPOIValue(sheetName, i + 10, j, SPRTTI.LRType));
                data.Add(new NPOIValue(sheetName, i + 11, j, SPRTTI.HRType));
                data.Add(new NPOIValue(sheetName, i + 12, j, SPRTTI.Rtp));
                data.Add(new NPOIValue(sheetName, i + 13, j, SPRTTI.a));
                data.Add(new NPOIValue(sheetName, i + 14, j, SPRTTI.a4));
                data.Add(new NPOIValue(sheetName, i + 15, j, SPRTTI.b));
                data.Add(new NPOIValue(sheetName, i + 16, j, SPRTTI.b4));
                data.Add(new NPOIValue(sheetName, i + 17, j, SPRTTI.c));
                data.Add(new NPOIValue(sheetName, i + 18, j, SPRTTI.d));
                data.Add(new NPOIValue(sheetName, i + 19, j, SPRTTI.IsSmartSensor));

                data.Add(new NPOIValue(sheetName, i - 23, 2, csPBase.NominalRefEValueUnitString));
            }
            // RTD fills rows i+9, i+12 to i+15 and i+19, and leaves i+10 and i+11 empty.
            if (RTDTI != null)
            {
                data.Add(new NPOIValue(sheetName, i + 9, j, RTDTI.WireType.WireName));
                data.Add(new NPOIValue(sheetName, i + 12, j, RTDTI.R0));
                data.Add(new NPOIValue(sheetName, i + 13, j, RTDTI.a));
                data.Add(new NPOIValue(sheetName, i + 14, j, RTDTI.b));
                data.Add(new NPOIValue(sheetName, i + 15, j, RTDTI.c));
                data.Add(new NPOIValue(sheetName, i + 19, j, RTDTI.IsSmartSensor));

                data.Add(new NPOIValue(sheetName, i - 23, 2, csPBase.NominalRefEValueUnitString));
            }

            // These rows are written for every sensor type. They hold the nominal reference emf,
            // the rate per degree and the real temperature with its deviation and correction.
            data.Add(new NPOIValue(sheetName, i + 20, j, csPBase.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, i + 20, j + 2, csPBase.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, i + 21, j, csPBase.RefDCValueString));
            data.Add(new NPOIValue(sheetName, i + 21, j + 2, csPBase.NominalRefEValueUnitString + "/" + TemperatureUnit.ToString()));

            data.Add(new NPOIValue(sheetName, i + 22, j, csPBase.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, i + 22, j + 2, TemperatureUnit));
            data.Add(new NPOIValue(sheetName, i + 23, j, csPBase.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, i + 23, j + 1, csPBase.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, i + 23, j + 2, TemperatureUnit));
            data.Add(new NPOIValue(sheetName, i + 24, j, csPBase.ERefCorrectionValue));
            // UUT-side values sit in column 13 with units in column 15. TestData is cast to
            // TemperatureTestData for the output signal unit.
            data.Add(new NPOIValue(sheetName, i, j + 6, csPBase.EUUTCorrectionValue));
            data.Add(new NPOIValue(sheetName, i, j + 8, (csPBase.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, i + 1, j + 6, csPBase.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, i + 1, j + 8, (csPBase.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, i + 2, j + 6, csPBase.NominalUUTDCString));
            data.Add(new NPOIValue(sheetName, i + 2, j + 8, "mV/" + csPBase.TemperatureSetPoint.Unit.ToString()));
            // The electrical reference instrument is listed in column 13, rows i+18 to i+22, only
            // when one is attached.
            if (csPBase.EReference != null)
            {
                data.Add(new NPOIValue(sheetName, i + 18, j + 6, csPBase.EReference.DeviceName));
                data.Add(new NPOIValue(sheetName, i + 19, j + 6, csPBase.EReference.Manufacturer));
                data.Add(new NPOIValue(sheetName, i + 20, j + 6, csPBase.EReference.DeviceNo));
                data.Add(new NPOIValue(sheetName, i + 21, j + 6, csPBase.EReference.CertNo));
                data.Add(new NPOIValue(sheetName, i + 22, j + 6, csPBase.EReference.LabDeviceNo));
            }
            // Unit labels for the rows GetData_TestPointData writes at its base +11 to +14. For
            // point 0 these are rows 41 to 44 (52-11 = 30+11), covering nominal UUT emf, DC rate,
            // e and compensating value.
            data.Add(new NPOIValue(sheetName, i - 11, 2, "mV"));
            data.Add(new NPOIValue(sheetName, i - 10, 2, "mV/" + csPBase.TemperatureSetPoint.Unit.ToString()));
            data.Add(new NPOIValue(sheetName, i - 9, 2, "mV"));
            data.Add(new NPOIValue(sheetName, i - 8, 2, "μV"));

            return data;
        }

        protected List<NPOIValue> GetData_TestPointData(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int point, int group)
        {
            // Data starts two rows below the set point row, at row 30 for point 0. Group 0 fills
            // columns 3 to 8 and group 1 fills columns 9 to 14.
            int i = 30 + point * POINTSPACE;
            int j = 3 + group * 6;//每一组定义6列数据
            var csPBase = sPBase as CheapMetalTCSetPointData;
            if (csPBase == null)
                return data;

            // The loop is bounded by RefData.Count, so every other reading list must have at least
            // as many entries. Readings take rows i to i+9 when there are up to ten, because the
            // average row sits at i+10.
            for (int k = 0; k < csPBase.RefData.Count; k++)
            {
                data.Add(new NPOIValue(sheetName, i + k, j, csPBase.RefData[k].BindingString));
                data.Add(new NPOIValue(sheetName, i + k, j + 1, csPBase.RefElectricityData[k].BindingString));
                data.Add(new NPOIValue(sheetName, i + k, j + 2, csPBase.CoolEndRefTemperatureData[k].BindingString));
                data.Add(new NPOIValue(sheetName, i + k, j + 3, csPBase.UUTData[k].BindingString));
                data.Add(new NPOIValue(sheetName, i + k, j + 4, csPBase.UUTElectricityData[k].BindingString));
                data.Add(new NPOIValue(sheetName, i + k, j + 5, csPBase.CoolEndUUTTemperatureData[k].BindingString));
            }
            // The average row holds the mean of each of the six reading columns for this group.
            data.Add(new NPOIValue(sheetName, i + 10, j, csPBase.RefAverageString));
            data.Add(new NPOIValue(sheetName, i + 10, j + 1, csPBase.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, i + 10, j + 2, csPBase.CoolEndRefTemperatureString));
            data.Add(new NPOIValue(sheetName, i + 10, j + 3, csPBase.UUTAverageString));
            data.Add(new NPOIValue(sheetName, i + 10, j + 4, csPBase.UUTElectricityAverageString));
            data.Add(new NPOIValue(sheetName, i + 10, j + 5, csPBase.CoolEndUUTTemperatureString));
            // Derived values go in the group's first column at rows i+11 to i+14. Their unit
            // labels come from GetData_ReferenceInfo.
            data.Add(new NPOIValue(sheetName, i + 11, j, csPBase.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, i + 12, j, csPBase.NominalUUTDCString));
            data.Add(new NPOIValue(sheetName, i + 13, j, csPBase.eString));
            data.Add(new NPOIValue(sheetName, i + 14, j, csPBase.CompensatingValue));
            return data;
        }

        /// <summary>
        /// Returns an empty conclusion text for this calibration type.
        /// </summary>
        protected override string GetConclusionDescription()
        {
            return string.Empty;
        }
    }
}
