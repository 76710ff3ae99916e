/*
 * Turns one resistance-thermometer repeatability calibration record into a flat list of NPOIValue
 * cell entries, each naming a sheet, a row, a column and a value for the certificate template. The
 * info overrides fill the info sheet from the unit-under-test details, the repeatability profile
 * and the result, extending the lists the base class returns. GetData_TestDataInfo walks every set
 * point and, for each round trip, calls GetData_ReferenceInfo and GetData_TestPointData, which
 * place their rows by offsets from that set point's block. Two unit properties carry state between
 * calls: ToleranceUnit is set while building configuration info and read when building result
 * info, and TemperatureUnit is set per set point before the reference rows that print it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.SpreadSheet.CertificateTemplate;
using Selbera.Domain;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.Repeatability;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 热电阻重复性导出数据
    /// </summary>
    internal class JJF1098_2003_ThermalResistanceRepeatability_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// Rows taken by one set point's block; the summary for set point i starts at row 28 +
        /// 70·i, so point 1 starts at row 98.
        /// </summary>
        private const int POINTSPACE = 70;
        /// <summary>
        /// Columns taken by one round-trip group; group j's readings start at column 3 + 6·j, so
        /// group 2 uses columns 15 to 18.
        /// </summary>
        private const int GROUPSPACE = 6;

        #region 属性
        /// <summary>
        /// 温度单位
        /// </summary>
        private Unit _TemperatureUnit;
        /// <summary>
        /// 温度单位
        /// </summary>
        public Unit TemperatureUnit
        {
            // Assigned in GetData_TestDataInfo from each set point's unit just before that point's
            // reference rows are built, and those rows print it in their unit labels.
            get { return _TemperatureUnit; }
            set { _TemperatureUnit = value; }
        }

        /// <summary>
        /// 允差单位
        /// </summary>
        private Unit _ToleranceUnit;
        /// <summary>
        /// 允差单位
        /// </summary>
        public Unit ToleranceUnit
        {
            // Assigned in GetInfo_CalibrationInfo_ConfigInfo and printed by
            // GetInfo_CalibrationResultInfo, so the result info shows whichever tolerance unit the
            // configuration step stored last.
            get { return _ToleranceUnit; }
            set { _ToleranceUnit = value; }
        }
        #endregion

        #region 获取信息
        /// <summary>
        /// 获取被校信息-基本信息
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            // Keeps the base class's entries unchanged; no cells are added here.
            var data = base.GetInfo_UUTInfo_UUTBaseInfo();

            return data;
        }

        /// <summary>
        /// 获取校准数据-基本信息
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Starts from the base list and appends the accuracy, graduation, wire type, component
            // type and first custom tolerance in column 3, on every second row from 13 to 21.
            var data = base.GetInfo_UUTInfo_UUTIndexInfo();

            RTDInfo uutInfo = this.CalRecord.UUTInfo as RTDInfo;
            // Only an RTDInfo unit under test gets these cells; any other type leaves the base
            // list as it is.
            if (uutInfo != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.Accuracy.BindingAccuracy));
                data.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfo.Graduation));
                data.Add(new NPOIValue(InfoSheetName, 17, 3, uutInfo.WireType));
                data.Add(new NPOIValue(InfoSheetName, 19, 3, uutInfo.ComponentType.TypeName));
                // Only the first entry of the custom tolerance list is printed.
                data.Add(new NPOIValue(InfoSheetName, 21, 3, uutInfo.Accuracy2.CustomTolerance.Tolerances[0]));
            }

            return data;
        }

        /// <summary>
        /// 获取校准数据-配置信息
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            // Builds a fresh list instead of extending the base one, holding the repeatability
            // profile's point count, cycles and groups in column 15 on rows 3, 5 and 7.
            var data = new List<NPOIValue>();
            RTD_RepeatabilityTestData testData = this.TestData as RTD_RepeatabilityTestData;

            data.Add(new NPOIValue(InfoSheetName, 3, 15, testData.TestItemOfRepeatability.CalibrationItemProfile.Points.Count));
            data.Add(new NPOIValue(InfoSheetName, 5, 15, testData.TestItemOfRepeatability.CalibrationItemProfile.Cycles));
            data.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfRepeatability.CalibrationItemProfile.Groups));

            TemperatureIndicatorCalibrationItem testItemOfRepeatability = testData.TestItemOfRepeatability.CalibrationItemProfile as TemperatureIndicatorCalibrationItem;
            if (testItemOfRepeatability != null)
            {
                // Temperature tolerance is checked before electrical tolerance, and both write to
                // rows 9 and 11 of column 15, so when both are present each cell gets two entries
                // and ToleranceUnit ends up as the electrical unit.
                if (testItemOfRepeatability.TemperatureTolerance != null)
                {
                    ToleranceUnit = testItemOfRepeatability.TemperatureTolerance.Unit;
                    data.Add(new NPOIValue(InfoSheetName, 9, 15, testItemOfRepeatability.TemperatureTolerance.Value));
                    data.Add(new NPOIValue(InfoSheetName, 11, 15, testItemOfRepeatability.TemperatureTolerance.Unit));
                }
                if (testItemOfRepeatability.ElectricalTolerance != null)
                {
                    ToleranceUnit = testItemOfRepeatability.ElectricalTolerance.Unit;
                    data.Add(new NPOIValue(InfoSheetName, 9, 15, testItemOfRepeatability.ElectricalTolerance.Value));
                    data.Add(new NPOIValue(InfoSheetName, 11, 15, testItemOfRepeatability.ElectricalTolerance.Unit));
                }
            }


            return data;
        }
        /// <summary>
        /// 获取校准数据-校准结果
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Appends the repeatability error text and the stored tolerance unit in column 39 on
            // rows 7 and 9, and the NoPassContent text at row 3, column 41.
            var data = base.GetInfo_CalibrationResultInfo();

            RTD_RepeatabilityTestData testData = this.TestData as RTD_RepeatabilityTestData;
            if (testData != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 7, 39, testData.TestItemOfRepeatability.TestItemOfRepeatabilityError.ErrorStr));
                // Reads the unit stored by the configuration step; if that step has not run yet,
                // this prints whatever the property held before.
                data.Add(new NPOIValue(InfoSheetName, 9, 39, ToleranceUnit));
                data.Add(new NPOIValue(InfoSheetName, 3, 41, testData.NoPassContent));
            }

            return data;
        }
        #endregion

        #region 获取数据
        /// <summary>
        /// 获取测试数据
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Writes row 2 with the error text, the first set point's repeatability unit, the
            // calibration item setting and the NoPassContent text in columns 7, 9, 11 and 13, then
            // adds one block per set point.
            var data = base.GetData_TestDataInfo(testDataBase, sheetName);

            RTD_RepeatabilityTestData testData = testDataBase as RTD_RepeatabilityTestData;
            data.Add(new NPOIValue(sheetName, 2, 7, testData.TestItemOfRepeatability.TestItemOfRepeatabilityError.ErrorStr));
            // The unit in this row comes from SetPointDatas[0] alone.
            data.Add(new NPOIValue(sheetName, 2, 9, testData.TestItemOfRepeatability.SetPointDatas[0].MaxRepeatabilityUnitStr));
            data.Add(new NPOIValue(sheetName, 2, 11, GetCalItemSettingTxt(testData.TestItemOfRepeatability.TestItemOfRepeatabilityError)));
            data.Add(new NPOIValue(sheetName, 2, 13, testData.NoPassContent));

            for (int i = 0; i < testData.TestItemOfRepeatability.SetPointDatas.Count; i++)
            {
                // For point 0 the summary block begins at row 28. Its average, repeatability and
                // repeatability tolerance go 22, 25 and 28 rows lower, at rows 50, 53 and 56, in
                // column 1, with their units in column 2.
                int startIndex = 28 + i * POINTSPACE;
                RTDSetPointDataFinalResult dutPoint = testData.TestItemOfRepeatability.SetPointDatas[i] as RTDSetPointDataFinalResult;

                // Must be set before GetData_ReferenceInfo runs for this point, because that
                // method reads TemperatureUnit for its unit labels.
                TemperatureUnit = dutPoint.TemperatureSetPoint.Unit;
                data.Add(new NPOIValue(sheetName, startIndex, 0, dutPoint.TemperatureSetPoint.Value));
                data.Add(new NPOIValue(sheetName, startIndex, 2, dutPoint.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, startIndex + 22, 1, dutPoint.AverageString));
                data.Add(new NPOIValue(sheetName, startIndex + 22, 2, "Ω"));

                data.Add(new NPOIValue(sheetName, startIndex + 25, 1, dutPoint.RepeatabilityString));
                data.Add(new NPOIValue(sheetName, startIndex + 25, 2, dutPoint.MaxRepeatabilityUnitStr));
                data.Add(new NPOIValue(sheetName, startIndex + 28, 1, dutPoint.ToleranceOfRepeatability.BindingString));
                data.Add(new NPOIValue(sheetName, startIndex + 28, 2, dutPoint.MaxRepeatabilityUnitStr));

                // Only the ascending half of each round trip is exported. The reference rows
                // depend only on the point index, so every round trip adds entries for the same
                // reference cells, while the readings shift one group of columns per round trip.
                for (int j = 0; j < dutPoint.RoundTripSetPointData.Count; j++)
                {
                    RTDRoundTripSetPointData roundTripData = dutPoint.RoundTripSetPointData[j] as RTDRoundTripSetPointData;
                    GetData_ReferenceInfo(data, roundTripData.AscSetPointData, sheetName, i);
                    GetData_TestPointData(data, roundTripData.AscSetPointData, sheetName, i, j);
                }

            }

            return data;
        }

        /// <summary>
        /// 获取测试数据-基准信息
        /// </summary>
        protected List<NPOIValue> GetData_ReferenceInfo(List<NPOIValue> data, TemperatureSetPointDataBase sPBase, string sheetName, int point)
        {
            // Lays out the reference standard for a set point in a column-7 block starting at row
            // 52 + 70·point, with UUT-side values in columns 13 and 15 of the same rows.
            RTDSetPointData pointData = sPBase as RTDSetPointData;
            // All four casts use null-conditional access, so a missing point data or reference
            // gives four nulls instead of an exception. Each sensor-specific section below runs
            // only when its cast matches.
            STCTechnicalIndicator sTC = pointData?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as STCTechnicalIndicator;
            BTCTechnicalIndicator bTC = pointData?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as BTCTechnicalIndicator;
            SPRTTechnicalIndicator sPRT = pointData?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as SPRTTechnicalIndicator;
            RTDTechnicalIndicator rTD = pointData?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as RTDTechnicalIndicator;

            // Returns before adding any cell when the data is not RTDSetPointData.
            if (pointData == null) return data;
            int startIndex = 52 + point * POINTSPACE;
            int col = 7;
            //基础信息
            data.Add(new NPOIValue(sheetName, startIndex, col, pointData.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startIndex + 1, col, pointData.Reference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, startIndex + 2, col, pointData.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startIndex + 3, col, pointData.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startIndex + 4, col, pointData.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startIndex + 5, col, pointData.Reference?.Model));
            data.Add(new NPOIValue(sheetName, startIndex + 6, col, pointData.Reference?.TempSensorGraduation));
            // If Reference is null the whole chain short-circuits and the cell reads just "~".
            data.Add(new NPOIValue(sheetName, startIndex + 7, col, pointData.Reference?.TempRange.Lower?.ToString() + "~" + pointData.Reference?.TempRange.Upper?.ToString()));
            data.Add(new NPOIValue(sheetName, startIndex + 7, col + 2, pointData.Reference?.TempRange.Unit));
            data.Add(new NPOIValue(sheetName, startIndex + 8, col, pointData.Reference?.TempGrade));
            // The STC and BTC indicators print four and five values in millivolts from row 9
            // onward. Each sensor section also labels the reference value unit at startIndex - 23,
            // which for point 0 is row 29, the row just above the readings that start at row 30.
            if (sTC != null)
            {
                data.Add(new NPOIValue(sheetName, startIndex + 9, col, sTC.Zinc));
                data.Add(new NPOIValue(sheetName, startIndex + 9, col + 2, "mV"));

                data.Add(new NPOIValue(sheetName, startIndex + 10, col, sTC.Aluminum));
                data.Add(new NPOIValue(sheetName, startIndex + 10, col + 2, "mV"));

                data.Add(new NPOIValue(sheetName, startIndex + 11, col, sTC.Antimony));
                data.Add(new NPOIValue(sheetName, startIndex + 11, col + 2, "mV"));

                data.Add(new NPOIValue(sheetName, startIndex + 12, col, sTC.Copper));
                data.Add(new NPOIValue(sheetName, startIndex + 12, col + 2, "mV"));

                data.Add(new NPOIValue(sheetName, startIndex - 23, 2, pointData.NominalRefEValueUnitString));
            }
            if (bTC != null)
            {
                data.Add(new NPOIValue(sheetName, startIndex + 9, col, bTC.C1100));
                data.Add(new NPOIValue(sheetName, startIndex + 9, col + 2, "mV"));

                data.Add(new NPOIValue(sheetName, startIndex + 10, col, bTC.C1200));
                data.Add(new NPOIValue(sheetName, startIndex + 10, col + 2, "mV"));

                data.Add(new NPOIValue(sheetName, startIndex + 11, col, bTC.C1300));
                data.Add(new NPOIValue(sheetName, startIndex + 11, col + 2, "mV"));

                data.Add(new NPOIValue(sheetName, startIndex + 12, col, bTC.C1400));
                data.Add(new NPOIValue(sheetName, startIndex + 12, col + 2, "mV"));

                data.Add(new NPOIValue(sheetName, startIndex + 13, col, bTC.C1500));
                data.Add(new NPOIValue(sheetName, startIndex + 13, col + 2, "mV"));

                data.Add(new NPOIValue(sheetName, startIndex - 23, 2, pointData.NominalRefEValueUnitString));
            }
            //标准铂电阻温度计
            if (sPRT != null)
            {
                // SPRT indicators fill rows 9 to 19 with wire type, LRType, HRType, Rtp, the
                // coefficients and the smart-sensor flag.
                data.Add(new NPOIValue(sheetName, startIndex + 9, col, sPRT.WireType.WireName));
                data.Add(new NPOIValue(sheetName, startIndex + 10, col, sPRT.LRType));
                data.Add(new NPOIValue(sheetName, startIndex + 11, col, sPRT.HRType));
                data.Add(new NPOIValue(sheetName, startIndex + 12, col, sPRT.Rtp));
                data.Add(new NPOIValue(sheetName, startIndex + 13, col, sPRT.a));
                data.Add(new NPOIValue(sheetName, startIndex + 14, col, sPRT.a4));
                data.Add(new NPOIValue(sheetName, startIndex + 15, col, sPRT.b));
                data.Add(new NPOIValue(sheetName, startIndex + 16, col, sPRT.b4));
                data.Add(new NPOIValue(sheetName, startIndex + 17, col, sPRT.c));
                data.Add(new NPOIValue(sheetName, startIndex + 18, col, sPRT.d));
                data.Add(new NPOIValue(sheetName, startIndex + 19, col, sPRT.IsSmartSensor));
                data.Add(new NPOIValue(sheetName, startIndex - 23, 2, pointData.NominalRefEValueUnitString));
            }
            //工业铂、铜热电阻
            if (rTD != null)
            {
                data.Add(new NPOIValue(sheetName, startIndex + 9, col, rTD.WireType.WireName));
                // RTD indicators add no entries to rows 10, 11 or 16 to 18.
                data.Add(new NPOIValue(sheetName, startIndex + 12, col, rTD.R0));
                data.Add(new NPOIValue(sheetName, startIndex + 13, col, rTD.a));
                data.Add(new NPOIValue(sheetName, startIndex + 14, col, rTD.b));
                data.Add(new NPOIValue(sheetName, startIndex + 15, col, rTD.c));
                data.Add(new NPOIValue(sheetName, startIndex + 19, col, rTD.IsSmartSensor));

                data.Add(new NPOIValue(sheetName, startIndex - 23, 2, pointData.NominalRefEValueUnitString));
            }

            // Rows 20 to 24 hold the nominal reference value, its rate (reference unit per
            // temperature unit), the real temperature, its deviation and correction, and the
            // reference correction value, whatever the sensor type.
            data.Add(new NPOIValue(sheetName, startIndex + 20, col, pointData.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startIndex + 20, col + 2, pointData.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startIndex + 21, col, pointData.RefDCValueString));
            // Reads the temperature unit stored for the current set point by GetData_TestDataInfo.
            data.Add(new NPOIValue(sheetName, startIndex + 21, col + 2, pointData.NominalRefEValueUnitString + "/" + TemperatureUnit.ToString()));
            data.Add(new NPOIValue(sheetName, startIndex + 22, col, pointData.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startIndex + 22, col + 2, TemperatureUnit));
            data.Add(new NPOIValue(sheetName, startIndex + 23, col, pointData.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startIndex + 23, col + 1, pointData.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startIndex + 23, col + 2, TemperatureUnit));
            data.Add(new NPOIValue(sheetName, startIndex + 24, col, pointData.ERefCorrectionValue));


            // Column 13 (col + 6) holds the UUT-side correction, nominal value and rate, and
            // column 15 (col + 8) holds their units, taken from the test data's output signal
            // unit.
            data.Add(new NPOIValue(sheetName, startIndex, col + 6, pointData.EUUTCorrectionValue));
            data.Add(new NPOIValue(sheetName, startIndex, col + 8, (pointData.TestData as TemperatureTestData).DUTOutputSingalUnitString));

            data.Add(new NPOIValue(sheetName, startIndex + 1, col + 6, pointData.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, startIndex + 1, col + 8, (pointData.TestData as TemperatureTestData).DUTOutputSingalUnitString));

            data.Add(new NPOIValue(sheetName, startIndex + 2, col + 6, pointData.NominalUUTDCString));
            data.Add(new NPOIValue(sheetName, startIndex + 2, col + 8, "Ω/" + pointData.TemperatureSetPoint.Unit.ToString()));

            // The electrical reference's identity goes to rows 18 to 22 of column 13 only when one
            // is set.
            if (pointData.EReference != null)
            {
                data.Add(new NPOIValue(sheetName, startIndex + 18, col + 6, pointData.EReference.DeviceName));
                data.Add(new NPOIValue(sheetName, startIndex + 19, col + 6, pointData.EReference.Manufacturer));
                data.Add(new NPOIValue(sheetName, startIndex + 20, col + 6, pointData.EReference.DeviceNo));
                data.Add(new NPOIValue(sheetName, startIndex + 21, col + 6, pointData.EReference.CertNo));
                data.Add(new NPOIValue(sheetName, startIndex + 22, col + 6, pointData.EReference.LabDeviceNo));

            }

            // These labels go to column 2 on rows 41 to 43 for point 0 (52 - 11 = 41).
            // GetData_TestPointData writes the nominal UUT value, rate and e on those same rows
            // (30 + 11 = 41), so these labels sit beside them.
            data.Add(new NPOIValue(sheetName, startIndex - 11, 2, "Ω"));
            data.Add(new NPOIValue(sheetName, startIndex - 10, 2, "Ω/" + pointData.TemperatureSetPoint.Unit.ToString()));
            data.Add(new NPOIValue(sheetName, startIndex - 9, 2, "Ω"));

            return data;
        }

        protected List<NPOIValue> GetData_TestPointData(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int point, int group)
        {
            // Readings for set point 0 start at row 30, and for point 1 at row 100. Each
            // round-trip group moves six columns to the right.
            int startIndex = 30 + point * POINTSPACE;
            int startCol = 3 + group * GROUPSPACE;

            RTDSetPointData pointData = sPBase as RTDSetPointData;
            if (pointData == null) return data;

            // The RefData count drives the loop, and the same index reads the other three lists.
            // Each reading takes one row across four columns: reference, reference electrical
            // value, CoolEnd reference temperature and UUT.
            for (int i = 0; i < pointData.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startIndex + i, startCol, pointData.RefData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startIndex + i, startCol + 1, pointData.RefElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startIndex + i, startCol + 2, pointData.CoolEndRefTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startIndex + i, startCol + 3, pointData.UUTData[i].BindingString));
            }

            // Averages sit ten rows below the first reading, at row 40 for point 0. The nominal
            // UUT value, rate and e follow on rows 41 to 43 in the group's first column.
            data.Add(new NPOIValue(sheetName, startIndex + 10, startCol, pointData.RefAverageString));
            data.Add(new NPOIValue(sheetName, startIndex + 10, startCol + 1, pointData.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startIndex + 10, startCol + 2, pointData.CoolEndRefTemperatureString));
            data.Add(new NPOIValue(sheetName, startIndex + 10, startCol + 3, pointData.UUTAverageString));

            data.Add(new NPOIValue(sheetName, startIndex + 11, startCol, pointData.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, startIndex + 12, startCol, pointData.NominalUUTDCString));
            data.Add(new NPOIValue(sheetName, startIndex + 13, startCol, pointData.eString));

            return data;
        }
        #endregion

        /// <summary>
        /// Supplies no conclusion text for this export.
        /// </summary>
        protected override string GetConclusionDescription()
        {
            return String.Empty;
        }
    }
}
