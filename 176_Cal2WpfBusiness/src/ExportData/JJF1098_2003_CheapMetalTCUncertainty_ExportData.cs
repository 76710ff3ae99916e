/*
 * Builds the list of spreadsheet cell values (sheet, row, column, value) that export a cheap-metal
 * thermocouple uncertainty calibration record. The GetInfo overrides add UUT index data,
 * configuration and results to the info sheet on top of what the base class returns.
 * GetData_TestDataInfo walks each set point and, inside it, each round-trip group, writing summary
 * cells and passing the ascending data to GetData_ReferenceInfo and GetData_TestPointData for the
 * reference and reading blocks. The two unit properties are shared state between these methods:
 * ToleranceUnit is only assigned in GetInfo_CalibrationInfo_ConfigInfo and keeps its default until
 * then, and TemperatureUnit is assigned per set point inside the data loop before the helpers read
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.Uncertainty;
using Cal2.SpreadSheet;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;

namespace Cal2.Wpf.Business.ExportData
{
    class JJF1098_2003_CheapMetalTCUncertainty_ExportData : TemperatureExportDataBase
    {
        private const int POINTSPACE = 6;
        /// <summary>
        /// Each round-trip group takes a 70-row band on the data sheet, so group j starts at row 27
        /// + 70 × j, for example j = 1 gives row 97.
        /// </summary>
        private const int GROUPSPACE = 70;                                       //横向，纵向每组相差的格数

        #region 设备校准单位
        /// <summary>
        /// 温度单位
        /// </summary>
        public Unit TemperatureUnit
        {
            get { return _TemperatureUnit; }
            set { _TemperatureUnit = value; }
        }
        private Unit _TemperatureUnit;
        /// <summary>
        /// 扩展不确定度允许示值误差单位
        /// </summary>
        public Unit ToleranceUnit
        {
            get { return _ToleranceUnit; }
            set { _ToleranceUnit = value; }
        }
        private Unit _ToleranceUnit;
        #endregion

        #region GetInfo 方法

        /// <summary>
        /// Returns the base UUT basic info with nothing added.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            var ret = base.GetInfo_UUTInfo_UUTBaseInfo();
            var uutInfo = CalRecord.UUTInfo;
            return ret;
        }
        #region protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()

        /// <summary>
        /// 设备主要技术指标信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var ret = base.GetInfo_UUTInfo_UUTIndexInfo();
            // The accuracy and diameter cells are added only when the UUT info is a TCInfo;
            // otherwise the base list is returned as is.
            var temperatureUUTInfo = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.TCInfo;
            if (temperatureUUTInfo != null)
            {
                ret.Add(new NPOIValue(InfoSheetName, 13, 3, temperatureUUTInfo.Accuracy.BindingAccuracy));
                ret.Add(new NPOIValue(InfoSheetName, 15, 3, temperatureUUTInfo.TCDiameter));
            }
            return ret;
        }

        #endregion

        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            var ret = new List<NPOIValue>();
            // Precondition: TestData must be CheapMetalTC_UncertaintyTestData, because the result
            // of the cast is used without a null check.
            var testData = TestData as CheapMetalTC_UncertaintyTestData;

            // Column 15 of the info sheet holds the configuration: point count in row 3, cycles in
            // row 5 and groups in row 7.
            ret.Add(new NPOIValue(InfoSheetName, 3, 15, testData.TestItemOfUncertainty.CalibrationItemProfile.Points.Count));
            ret.Add(new NPOIValue(InfoSheetName, 5, 15, testData.TestItemOfUncertainty.CalibrationItemProfile.Cycles));
            ret.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfUncertainty.CalibrationItemProfile.Groups));

            var cItemTemp = testData.TestItemOfUncertainty.CalibrationItemProfile as TemperatureIndicatorCalibrationItem;
            if (cItemTemp != null)
            {
                //温度热电偶
                if (cItemTemp.TemperatureTolerance != null)
                {
                    // ToleranceUnit is stored here so the result and data methods can write it
                    // beside their values.
                    ToleranceUnit = cItemTemp.TemperatureTolerance.Unit;
                    ret.Add(new NPOIValue(InfoSheetName, 9, 15, cItemTemp.TemperatureTolerance.Value));
                    ret.Add(new NPOIValue(InfoSheetName, 11, 15, cItemTemp.TemperatureTolerance.Unit));
                }
                //温度变送器
                if (cItemTemp.ElectricalTolerance != null)
                {
                    // When both tolerances are set, both pairs of entries target cells (9,15) and
                    // (11,15), the electrical ones are added last, and ToleranceUnit ends up as
                    // the electrical unit.
                    ToleranceUnit = cItemTemp.ElectricalTolerance.Unit;
                    ret.Add(new NPOIValue(InfoSheetName, 9, 15, cItemTemp.ElectricalTolerance.Value));
                    ret.Add(new NPOIValue(InfoSheetName, 11, 15, cItemTemp.ElectricalTolerance.Unit));
                }

            }

            return ret;
        }

        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Result cells sit in column 39: tolerance, its unit, error and its unit in rows 7 to
            // 13, and the no-pass text goes to row 3, column 41; both unit cells use ToleranceUnit
            // as set by the config method.
            var ret = base.GetInfo_CalibrationResultInfo();
            var testData = TestData as CheapMetalTC_UncertaintyTestData;
            if (testData != null)
            {
                ret.Add(new NPOIValue(InfoSheetName, 7, 39, testData.TestItemOfUncertainty.TestItemOfUncertaintyError.Tolerance.BindingString));
                ret.Add(new NPOIValue(InfoSheetName, 9, 39, ToleranceUnit));
                ret.Add(new NPOIValue(InfoSheetName, 11, 39, testData.TestItemOfUncertainty.TestItemOfUncertaintyError.ErrorStr));
                ret.Add(new NPOIValue(InfoSheetName, 13, 39, ToleranceUnit));
                ret.Add(new NPOIValue(InfoSheetName, 3, 41, testData.NoPassContent));
            }
            return ret;
        }

        #endregion

        #region GetData 方法
        /// <summary>
        /// Builds the data-sheet cells: row 2 holds the overall error, unit, setting text and
        /// no-pass text, and each set point then gets its own six-column block.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var ret = base.GetData_TestDataInfo(testDataBase, sheetName);
            var cTestData = testDataBase as CheapMetalTC_UncertaintyTestData;    //数据抽象


            ret.Add(new NPOIValue(sheetName, 2, 8, cTestData.TestItemOfUncertainty.TestItemOfUncertaintyError.ErrorStr));
            ret.Add(new NPOIValue(sheetName, 2, 10, ToleranceUnit));
            ret.Add(new NPOIValue(sheetName, 2, 12, GetCalItemSettingTxt(cTestData.TestItemOfUncertainty.TestItemOfUncertaintyError)));
            ret.Add(new NPOIValue(sheetName, 2, 14, cTestData.NoPassContent));

            // Set point i starts at column 6 + 6 × i with its unit two columns to the right, for
            // example i = 2 uses columns 18 and 20.
            for (int i = 0; i < cTestData.TestItemOfUncertainty.SetPointDatas.Count; i++)
            {
                int powerCol = 6 + i * 6;
                CheapMetalTCSetPointDataFinalResult fData = cTestData.TestItemOfUncertainty.SetPointDatas[i] as CheapMetalTCSetPointDataFinalResult;
                // TemperatureUnit is overwritten for every set point, so the helpers called later
                // in the same iteration read that set point's unit.
                TemperatureUnit = fData.TemperatureSetPoint.Unit;
                ret.Add(new NPOIValue(sheetName, 15, powerCol, fData.AverageString));
                ret.Add(new NPOIValue(sheetName, 15, powerCol + 2, "mV"));
                ret.Add(new NPOIValue(sheetName, 18, powerCol, fData.CertificateValueString));
                ret.Add(new NPOIValue(sheetName, 18, powerCol + 2, "mV"));
                ret.Add(new NPOIValue(sheetName, 21, powerCol, fData.ToleranceOfUncertaintyTest.BindingString));
                ret.Add(new NPOIValue(sheetName, 21, powerCol + 2, ToleranceUnit));
                ret.Add(new NPOIValue(sheetName, 24, powerCol, fData.UncertaintyTestErrorString));
                ret.Add(new NPOIValue(sheetName, 24, powerCol + 2, fData.MaxUncertaintyTestUnitStr));


                // For each round-trip group j, the set-point value goes to row 27 + 70 × j at the
                // set point's column.
                for (int j = 0; j < fData.RoundTripSetPointData.Count; j++)
                {
                    #region 数据信息
                    int finalrow = 27 + j * GROUPSPACE;
                    int finalcol = 6 + i * 6;

                    ret.Add(new NPOIValue(sheetName, finalrow, finalcol, fData.TemperatureSetPoint.Value));
                    ret.Add(new NPOIValue(sheetName, finalrow, finalcol + 2, fData.TemperatureSetPoint.Unit));

                    // The unit labels in column 3 depend only on j, so each set point writes them
                    // again, and the entries added last carry the last set point's
                    // TemperatureUnit.
                    ret.Add(new NPOIValue(sheetName, finalrow + 14, 3, "mV"));
                    ret.Add(new NPOIValue(sheetName, finalrow + 15, 3, "mV/" + TemperatureUnit.ToString()));
                    ret.Add(new NPOIValue(sheetName, finalrow + 16, 3, TemperatureUnit));
                    ret.Add(new NPOIValue(sheetName, finalrow + 17, 3, "mV"));
                    ret.Add(new NPOIValue(sheetName, finalrow + 18, 3, "μV"));

                    var roundTrip = fData.RoundTripSetPointData[j] as CheapMetalTCRoundTripSetPointData;
                    // Only the ascending half of the round trip is exported; point i and group j
                    // are passed so that each helper can work out its own offsets.
                    GetData_ReferenceInfo(ret, roundTrip.AscSetPointData, sheetName, i, j);
                    GetData_TestPointData(ret, roundTrip.AscSetPointData, sheetName, i, j);
                    #endregion

                }

            }



            return ret;
        }

        /// <summary>
        /// 温度热电偶 - 标准装置测试数据
        /// </summary>
        protected List<NPOIValue> GetData_ReferenceInfo(List<NPOIValue> data, TemperatureSetPointDataBase sPBase, string sheetName, int point, int group)
        {
            var tempSetPoint = sPBase as CheapMetalTCSetPointData;
            // The same sensor indicator is fetched four times and cast to each indicator type; a
            // cast gives null unless the indicator is of that type, so only the matching blocks
            // below are written.
            var CuIndicator = tempSetPoint?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as STCTechnicalIndicator;
            var BIndicator = tempSetPoint?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as BTCTechnicalIndicator;
            var SSIndicator = tempSetPoint?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as SPRTTechnicalIndicator;
            var BaPtIndicator = tempSetPoint?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as RTDTechnicalIndicator;

            // Returns the list unchanged when the set point is not a CheapMetalTCSetPointData.
            if (tempSetPoint == null) return data;
            //标准装置测量值
            int finalrow = 52 + group * 70;
            // The reference block starts at row 52 + 70 × group, 25 rows below the group's
            // set-point row, and at column 4 + 6 × point, two columns left of the summary column;
            // for example group 1, point 0 gives row 122, column 4.
            int finalcol = 4 + point * 6;
            data.Add(new NPOIValue(sheetName, finalrow, finalcol, tempSetPoint.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, finalrow + 1, finalcol, tempSetPoint.Reference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, finalrow + 2, finalcol, tempSetPoint.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, finalrow + 3, finalcol, tempSetPoint.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, finalrow + 4, finalcol, tempSetPoint.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, finalrow + 5, finalcol, tempSetPoint.Reference?.Model));
            data.Add(new NPOIValue(sheetName, finalrow + 6, finalcol, tempSetPoint.Reference?.TempSensorGraduation));
            // Range text is written as "lower~upper"; a null bound leaves that side empty.
            data.Add(new NPOIValue(sheetName, finalrow + 7, finalcol, tempSetPoint.Reference?.TempRange.Lower?.ToString() + "~" + tempSetPoint.Reference?.TempRange.Upper?.ToString()));
            data.Add(new NPOIValue(sheetName, finalrow + 7, finalcol + 4, tempSetPoint.Reference?.TempRange.Unit));
            data.Add(new NPOIValue(sheetName, finalrow + 8, finalcol, tempSetPoint.Reference?.TempGrade));

            // For this indicator type, four fixed-point values go in rows +9 to +12, each with
            // "mV" four columns to the right.
            if (CuIndicator != null)
            {
                data.Add(new NPOIValue(sheetName, finalrow + 9, finalcol, CuIndicator?.Zinc));
                data.Add(new NPOIValue(sheetName, finalrow + 9, finalcol + 4, "mV"));
                data.Add(new NPOIValue(sheetName, finalrow + 10, finalcol, CuIndicator?.Aluminum));
                data.Add(new NPOIValue(sheetName, finalrow + 10, finalcol + 4, "mV"));
                data.Add(new NPOIValue(sheetName, finalrow + 11, finalcol, CuIndicator?.Antimony));
                data.Add(new NPOIValue(sheetName, finalrow + 11, finalcol + 4, "mV"));
                data.Add(new NPOIValue(sheetName, finalrow + 12, finalcol, CuIndicator?.Copper));
                data.Add(new NPOIValue(sheetName, finalrow + 12, finalcol + 4, "mV"));
            }
            if (BIndicator != null)
            {
                // This indicator type fills rows +9 to +13, one row further than the previous
                // block, each value again with "mV" at column +4.
                data.Add(new NPOIValue(sheetName, finalrow + 9, finalcol, BIndicator?.C1100));
                data.Add(new NPOIValue(sheetName, finalrow + 9, finalcol + 4, "mV"));
                data.Add(new NPOIValue(sheetName, finalrow + 10, finalcol, BIndicator?.C1200));
                data.Add(new NPOIValue(sheetName, finalrow + 10, finalcol + 4, "mV"));
                data.Add(new NPOIValue(sheetName, finalrow + 11, finalcol, BIndicator?.C1300));
                data.Add(new NPOIValue(sheetName, finalrow + 11, finalcol + 4, "mV"));
                data.Add(new NPOIValue(sheetName, finalrow + 12, finalcol, BIndicator?.C1400));
                data.Add(new NPOIValue(sheetName, finalrow + 12, finalcol + 4, "mV"));
                data.Add(new NPOIValue(sheetName, finalrow + 13, finalcol, BIndicator?.C1500));
                data.Add(new NPOIValue(sheetName, finalrow + 13, finalcol + 4, "mV"));

            }
            if (SSIndicator != null)
            {
                // Wire name and coefficients go in rows +9 to +17 with no unit cells, and the
                // smart-sensor flag goes in row +25, below the rows +18 to +24 written after these
                // blocks.
                data.Add(new NPOIValue(sheetName, finalrow + 9, finalcol, SSIndicator?.WireType.WireName));
                data.Add(new NPOIValue(sheetName, finalrow + 10, finalcol, SSIndicator?.a4));
                data.Add(new NPOIValue(sheetName, finalrow + 11, finalcol, SSIndicator?.b4));
                data.Add(new NPOIValue(sheetName, finalrow + 12, finalcol, SSIndicator?.a));
                data.Add(new NPOIValue(sheetName, finalrow + 13, finalcol, SSIndicator?.b));
                data.Add(new NPOIValue(sheetName, finalrow + 14, finalcol, SSIndicator?.Rtp));
                data.Add(new NPOIValue(sheetName, finalrow + 15, finalcol, SSIndicator?.W100));
                data.Add(new NPOIValue(sheetName, finalrow + 16, finalcol, SSIndicator?.LRType));
                data.Add(new NPOIValue(sheetName, finalrow + 17, finalcol, SSIndicator?.HRType));
                data.Add(new NPOIValue(sheetName, finalrow + 25, finalcol, SSIndicator?.IsSmartSensor));

            }
            if (BaPtIndicator != null)
            {

                // Members are read without ?. here because the block runs only when the cast
                // succeeded.
                data.Add(new NPOIValue(sheetName, finalrow + 9, finalcol, BaPtIndicator.WireType.WireName));
                data.Add(new NPOIValue(sheetName, finalrow + 12, finalcol, BaPtIndicator.R0));
                data.Add(new NPOIValue(sheetName, finalrow + 13, finalcol, BaPtIndicator.a));
                data.Add(new NPOIValue(sheetName, finalrow + 14, finalcol, BaPtIndicator.b));
                data.Add(new NPOIValue(sheetName, finalrow + 15, finalcol, BaPtIndicator.c));
                data.Add(new NPOIValue(sheetName, finalrow + 25, finalcol, BaPtIndicator.IsSmartSensor));
            }


            //温度变送器
            data.Add(new NPOIValue(sheetName, finalrow + 18, finalcol, tempSetPoint.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, finalrow + 18, finalcol + 4, tempSetPoint.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, finalrow + 19, finalcol, tempSetPoint.RefDCValueString));
            // The sensitivity unit is built from the reference value's unit and the current
            // TemperatureUnit, such as "mV/" followed by the temperature unit.
            data.Add(new NPOIValue(sheetName, finalrow + 19, finalcol + 4, tempSetPoint.NominalRefEValueUnitString + "/" + TemperatureUnit.ToString()));
            data.Add(new NPOIValue(sheetName, finalrow + 20, finalcol, tempSetPoint.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, finalrow + 20, finalcol + 4, TemperatureUnit));
            data.Add(new NPOIValue(sheetName, finalrow + 21, finalcol, tempSetPoint.RealTemperatureDeviationString));
            // Row +21 holds the deviation in the first column and the correction one column to the
            // right, with the temperature unit at column +4.
            data.Add(new NPOIValue(sheetName, finalrow + 21, finalcol + 1, tempSetPoint.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, finalrow + 21, finalcol + 4, TemperatureUnit));
            data.Add(new NPOIValue(sheetName, finalrow + 22, finalcol, tempSetPoint.ERefCorrectionValue));
            data.Add(new NPOIValue(sheetName, finalrow + 23, finalcol, tempSetPoint.EUUTCorrectionValue));
            // The row +24 device name is written only when an electrical reference is attached.
            if (tempSetPoint.EReference != null)
            {
                data.Add(new NPOIValue(sheetName, finalrow + 24, finalcol, tempSetPoint.EReference.DeviceName));
            }

            return data;
        }

        /// <summary>
        /// 温度热电偶 - 待检设备测试数据
        /// </summary>
        protected List<NPOIValue> GetData_TestPointData(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int point, int group)
        {

            //待检设备测量值

            int finalrow = 30 + group * 70;
            int finalcol = 4 + point * 6;
            // The readings block starts at row 30 + 70 × group, three rows below the group's
            // set-point row, and uses the same column base as the reference block.
            var tempSetPoint = sPBase as CheapMetalTCSetPointData;
            if (tempSetPoint == null) return data;
            // Reading i goes on row +i across six columns: reference, reference electrical value,
            // reference cold end, UUT, UUT electrical value, UUT cold end. The loop count comes
            // from RefData, so the other five lists must have at least as many entries. Averages
            // are written on row +10, so this layout holds readings at offsets 0 to 9.
            for (int i = 0; i < tempSetPoint.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, finalrow + i, finalcol, tempSetPoint.RefData[i].BindingString));
                data.Add(new NPOIValue(sheetName, finalrow + i, finalcol + 1, tempSetPoint.RefElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, finalrow + i, finalcol + 2, tempSetPoint.CoolEndRefTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, finalrow + i, finalcol + 3, tempSetPoint.UUTData[i].BindingString));
                data.Add(new NPOIValue(sheetName, finalrow + i, finalcol + 4, tempSetPoint.UUTElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, finalrow + i, finalcol + 5, tempSetPoint.CoolEndUUTTemperatureData[i].BindingString));
            }

            // Row +10 holds the averages of the six reading columns, in the same column order as
            // the readings.
            data.Add(new NPOIValue(sheetName, finalrow + 10, finalcol, tempSetPoint.RefAverageString));
            data.Add(new NPOIValue(sheetName, finalrow + 10, finalcol + 1, tempSetPoint.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, finalrow + 10, finalcol + 2, tempSetPoint.CoolEndRefTemperatureString));
            data.Add(new NPOIValue(sheetName, finalrow + 10, finalcol + 3, tempSetPoint.UUTAverageString));
            data.Add(new NPOIValue(sheetName, finalrow + 10, finalcol + 4, tempSetPoint.UUTElectricityAverageString));
            data.Add(new NPOIValue(sheetName, finalrow + 10, finalcol + 5, tempSetPoint.CoolEndUUTTemperatureString));

            // Rows +11 to +15 hold the UUT nominal value, its derived coefficient, real
            // temperature, e value and compensation in the block's first column.
            data.Add(new NPOIValue(sheetName, finalrow + 11, finalcol, tempSetPoint.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, finalrow + 12, finalcol, tempSetPoint.NominalUUTDCString));
            data.Add(new NPOIValue(sheetName, finalrow + 13, finalcol, tempSetPoint.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, finalrow + 14, finalcol, tempSetPoint.eString));
            data.Add(new NPOIValue(sheetName, finalrow + 15, finalcol, tempSetPoint.CompensatingValue));

            return data;
        }

        #endregion

        #region 业务方法

        /// <summary>
        /// The conclusion description for this export is always an empty string.
        /// </summary>
        protected override string GetConclusionDescription()
        {
            return string.Empty;
        }

        #endregion

    }
}
