/*
 * Fills spreadsheet template cells for a noble-metal thermocouple repeatability test. Each
 * override adds NPOIValue entries (sheet, row, column, value) to the list built by the base
 * exporter. GetData_TestDataInfo walks every set point. For each round trip it calls
 * GetData_ReferenceInfo and GetData_TestPointData with the ascending data, so each point gets its
 * own 70-row block and each round trip its own six-column group. Two units are shared as state:
 * ToleranceUnit is set while writing the configuration info and read by the result and test-data
 * writers, and TemperatureUnit is set per point just before GetData_ReferenceInfo reads it.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.TestData.Temperatures;

namespace Cal2.Wpf.Business.ExportData
{

    
    /// <summary>
    /// JJF1098_2003贵金属热电偶重复性测试数据导出到模板，或用户格式
    /// </summary>
    internal class JJF1098_2003_NobleMetalTCRepeatability_ExportData
        : TemperatureExportDataBase
    {
        /// <summary>
        /// Set from each set point's unit inside the GetData_TestDataInfo loop right before
        /// GetData_ReferenceInfo is called, so during that loop it holds the unit of the point
        /// being written.
        /// </summary>
        private Selbera.Domain.Unit _TemperatureUnit;
        /// <summary>
        /// 标准站换算温度的单位
        /// </summary>
        public Selbera.Domain.Unit TemperatureUnit
        {
            get { return _TemperatureUnit; }
            set { _TemperatureUnit = value; }
        }

        /// <summary>
        /// Set only in GetInfo_CalibrationInfo_ConfigInfo; GetInfo_CalibrationResultInfo and
        /// GetData_TestDataInfo write whatever it holds, so they see a tolerance unit only if the
        /// configuration info was produced before them.
        /// </summary>
        private Selbera.Domain.Unit _ToleranceUnit;
        /// <summary>
        /// 允差的单位
        /// </summary>
        public Selbera.Domain.Unit ToleranceUnit
        {
            get { return _ToleranceUnit; }
            set { _ToleranceUnit = value; }
        }
        /// <summary>
        /// 测试点之间的行间距
        /// </summary>
        private const int POINTSPACE = 70;

        /// <summary>
        /// 组之间的间距
        /// </summary>
        private const int GROUPSPACE = 6;

        /// <summary>
        /// Passes the base class's UUT base-info cells through without adding any.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            List<NPOIValue> data = base.GetInfo_UUTInfo_UUTBaseInfo();
           Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uut = this.CalRecord.UUTInfo;
            return data;
        }

        /// <summary>
        /// Adds diameter and accuracy grade to column 3 of the info sheet only when the UUT record
        /// is a TCInfo; for any other UUT type the base entries are returned as they are.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> data = base.GetInfo_UUTInfo_UUTIndexInfo();
            DomainModel.Calibration.UUTInfo.TCInfo tc = this.CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.TCInfo;
            if (tc != null)
            {
                // 索引信息，直径、准确度等级
                data.Add(new NPOIValue(InfoSheetName, 17, 3, tc.TCDiameter));
                data.Add(new NPOIValue(InfoSheetName, 13, 3, tc.Accuracy.BindingAccuracy));
            }

            return data;
        }

        /// <summary>
        /// Starts from an empty list rather than the base entries, so no base configuration cells
        /// are included. Point count, cycles and groups go into column 15 at rows 3, 5 and 7, then
        /// the tolerance value and unit at rows 9 and 11.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();
            NobleMetalTC_RepeatabilityTestData testData = this.TestData as NobleMetalTC_RepeatabilityTestData;
            data.Add(new NPOIValue(InfoSheetName, 3, 15, testData.TestItemOfRepeatability.CalibrationItemProfile.Points.Count));
            data.Add(new NPOIValue(InfoSheetName, 5, 15, testData.TestItemOfRepeatability.CalibrationItemProfile.Cycles));
            data.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfRepeatability.CalibrationItemProfile.Groups));
            Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureIndicatorCalibrationItem item = testData.TestItemOfRepeatability.CalibrationItemProfile as Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureIndicatorCalibrationItem;
            if (item != null)
            {
                if (item.TemperatureTolerance != null)
                {
                    this.ToleranceUnit = item.TemperatureTolerance.Unit;
                    data.Add(new NPOIValue(InfoSheetName, 9, 15, item.TemperatureTolerance.Value));
                    data.Add(new NPOIValue(InfoSheetName, 11, 15, item.TemperatureTolerance.Unit));
                }
                // When both tolerances are set, both add entries for cells (9,15) and (11,15), the
                // electrical ones after the temperature ones, and ToleranceUnit ends up holding
                // the electrical unit.
                if (item.ElectricalTolerance != null)
                {
                    this.ToleranceUnit = item.ElectricalTolerance.Unit;
                    data.Add(new NPOIValue(InfoSheetName, 9, 15, item.ElectricalTolerance.Value));
                    data.Add(new NPOIValue(InfoSheetName, 11, 15, item.ElectricalTolerance.Unit));
                }
            }

            return data;
        }

        /// <summary>
        /// Adds the repeatability error text and the shared ToleranceUnit at rows 7 and 9 of column
        /// 39, and the failure content at row 3, column 41; nothing is added when TestData is not
        /// repeatability data.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> data = base.GetInfo_CalibrationResultInfo();
            NobleMetalTC_RepeatabilityTestData testData = this.TestData as NobleMetalTC_RepeatabilityTestData;
            if (testData != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 7, 39, testData.TestItemOfRepeatability.TestItemOfRepeatabilityError.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, 9, 39, this.ToleranceUnit));
                data.Add(new NPOIValue(InfoSheetName, 3, 41, testData.NoPassContent));
            }
            return data;
        }

        /// <summary>
        /// Adds header cells in row 2 (error, tolerance unit, setting text and failure content in
        /// columns 7, 9, 11, 13), then one block per set point. Each set point must be a
        /// NobleMetalTCSetPointDataFinalResult and each round trip a
        /// NobleMetalTCRoundTripSetPointData, since the cast results are dereferenced directly.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(Cal2.DomainModel.Calibration.TestData.TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> data = base.GetData_TestDataInfo(testDataBase, sheetName);

            NobleMetalTC_RepeatabilityTestData testData = testDataBase as NobleMetalTC_RepeatabilityTestData;
            data.Add(new NPOIValue(sheetName, 2, 7, testData.TestItemOfRepeatability.TestItemOfRepeatabilityError.ErrorStr));
            data.Add(new NPOIValue(sheetName, 2, 9, this.ToleranceUnit));
            data.Add(new NPOIValue(sheetName, 2, 11, this.GetCalItemSettingTxt(testData.TestItemOfRepeatability.TestItemOfRepeatabilityError)));
            data.Add(new NPOIValue(sheetName, 2, 13, testData.NoPassContent));

            for (int i = 0; i < testData.TestItemOfRepeatability.SetPointDatas.Count; i++)
            {
                // Block start row: point 0 starts at 28, point 1 at 98, point 2 at 168.
                // GetData_ReferenceInfo starts 24 rows lower (52 + 70·i) and GetData_TestPointData
                // 2 rows lower (30 + 70·i).
                int p_Space = 28 + i * POINTSPACE; // 测试点之间的间距
               
                //取每个校准点样数据
                var p_15 = testData.TestItemOfRepeatability.SetPointDatas[i] as NobleMetalTCSetPointDataFinalResult;
                // Must run before GetData_ReferenceInfo, which writes this unit beside the
                // real-temperature values and builds the DC-value unit from it.
                this.TemperatureUnit = p_15.TemperatureSetPoint.Unit;

                //测试点索引
                data.Add(new NPOIValue(sheetName, p_Space, 0, p_15.TemperatureSetPoint.Value));
                data.Add(new NPOIValue(sheetName, p_Space, 2, p_15.TemperatureSetPoint.Unit));


                // Point summary rows at +22, +25 and +28: the mean with a fixed "mV" unit, then
                // repeatability and its tolerance, both labelled with MaxRepeatabilityUnitStr.
                data.Add(new NPOIValue(sheetName, p_Space + 22, 1, p_15.AverageString));
                data.Add(new NPOIValue(sheetName, p_Space + 22, 2, "mV"));

                data.Add(new NPOIValue(sheetName, p_Space + 25, 1, p_15.RepeatabilityString));
                data.Add(new NPOIValue(sheetName, p_Space + 25, 2, p_15.MaxRepeatabilityUnitStr));

                data.Add(new NPOIValue(sheetName, p_Space + 28, 1, p_15.ToleranceOfRepeatability.BindingString));
                data.Add(new NPOIValue(sheetName, p_Space + 28, 2, p_15.MaxRepeatabilityUnitStr));


                // Round trip j becomes group j, and only its ascending half is exported.
                // GetData_ReferenceInfo targets the same reference cells on every pass, so each
                // round trip adds its own entries for those cells.
                for (int j = 0; j < p_15.RoundTripSetPointData.Count; j++)
                {
                    var p_data = p_15.RoundTripSetPointData[j] as NobleMetalTCRoundTripSetPointData;
                    GetData_ReferenceInfo(data, p_data.AscSetPointData, sheetName, i);
                    GetData_TestPointData(data, p_data.AscSetPointData, sheetName, i, j);
                }
            }
            return data;
        }

        /// <summary>
        /// 取测试点校准数据 标准器每测试点的索引数据
        /// </summary>
        /// <param name="data">数据集合</param>
        /// <param name="sPBase">测试点数据基类</param>
        /// <param name="sheetName">表名</param>
        /// <param name="point">第几个测试点</param>
        /// <returns>数据集合</returns>
        protected List<NPOIValue> GetData_ReferenceInfo(List<NPOIValue> data, TemperatureSetPointDataBase sPBase,
            string sheetName, int point)
        {
            // The four casts below all test the same indicator object. Each is null when p_data or
            // its Reference is null, because ?. short-circuits the whole chain. Each block further
            // down runs only when the indicator is of the matching type.
            var p_data = sPBase as NobleMetalTCSetPointData;//数据

            var cfg_9160STC = p_data?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as STCTechnicalIndicator;

            var cfg_9170Bath = p_data?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as BTCTechnicalIndicator;

            var cfg_9141SPRT = p_data?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as SPRTTechnicalIndicator;

            var cfg_9120RTD = p_data?.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as RTDTechnicalIndicator;

            if (p_data == null)
                return data;

            // For point 1 this is row 122. Column 7 holds reference data on rows 122 to 146 and
            // columns 13 to 15 hold UUT values, while the negative offsets write unit cells into
            // the point's upper rows (99, 111, 112, 113 in column 2).
            int p_spaceRow = 52 + point * POINTSPACE; // 每个测试点之间相隔POINTSPACE行
            int p_spaceCol = 7;// 标准器信息所在列

            data.Add(new NPOIValue(sheetName, p_spaceRow, p_spaceCol, p_data.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, p_spaceRow + 1, p_spaceCol, p_data.Reference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, p_spaceRow + 2, p_spaceCol, p_data.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, p_spaceRow + 3, p_spaceCol, p_data.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, p_spaceRow + 4, p_spaceCol, p_data.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, p_spaceRow + 5, p_spaceCol, p_data.Reference?.Model));
            data.Add(new NPOIValue(sheetName, p_spaceRow + 6, p_spaceCol, p_data.Reference?.TempSensorGraduation));
            // The range is written as Lower~Upper, e.g. 0 and 100 give "0~100"; a null Reference
            // contributes empty text on both sides, leaving "~".
            data.Add(new NPOIValue(sheetName, p_spaceRow + 7, p_spaceCol, p_data.Reference?.TempRange.Lower + "~" + p_data.Reference?.TempRange.Upper));
            data.Add(new NPOIValue(sheetName, p_spaceRow + 7, p_spaceCol + 2, p_data.Reference?.TempRange.Unit));

            data.Add(new NPOIValue(sheetName, p_spaceRow + 8, p_spaceCol, p_data.Reference?.TempGrade));

            // Rows +9 to +12 hold four EMF values, each labelled mV in column 9. The unit at row
            // -23, column 2 is written only inside the indicator-type blocks, so it stays
            // unwritten when no block matches.
            if (cfg_9160STC != null)
            {
                data.Add(new NPOIValue(sheetName, p_spaceRow + 9, p_spaceCol, cfg_9160STC.Zinc));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 9, p_spaceCol + 2, "mV"));

                data.Add(new NPOIValue(sheetName, p_spaceRow + 10, p_spaceCol, cfg_9160STC.Aluminum));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 10, p_spaceCol + 2, "mV"));

                data.Add(new NPOIValue(sheetName, p_spaceRow + 11, p_spaceCol, cfg_9160STC.Antimony));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 11, p_spaceCol + 2, "mV"));

                data.Add(new NPOIValue(sheetName, p_spaceRow + 12, p_spaceCol, cfg_9160STC.Copper));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 12, p_spaceCol + 2, "mV"));

                data.Add(new NPOIValue(sheetName, p_spaceRow - 23, 2, p_data.NominalRefEValueUnitString));

            }

            // Same layout as the block above but with five values, so it reaches row +13.
            if (cfg_9170Bath != null)
            {
                data.Add(new NPOIValue(sheetName, p_spaceRow + 9, p_spaceCol, cfg_9170Bath.C1100));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 9, p_spaceCol + 2, "mV"));

                data.Add(new NPOIValue(sheetName, p_spaceRow + 10, p_spaceCol, cfg_9170Bath.C1200));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 10, p_spaceCol + 2, "mV"));

                data.Add(new NPOIValue(sheetName, p_spaceRow + 11, p_spaceCol, cfg_9170Bath.C1300));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 11, p_spaceCol + 2, "mV"));

                data.Add(new NPOIValue(sheetName, p_spaceRow + 12, p_spaceCol, cfg_9170Bath.C1400));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 12, p_spaceCol + 2, "mV"));

                data.Add(new NPOIValue(sheetName, p_spaceRow + 13, p_spaceCol, cfg_9170Bath.C1500));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 13, p_spaceCol + 2, "mV"));

                data.Add(new NPOIValue(sheetName, p_spaceRow - 23, 2, p_data.NominalRefEValueUnitString));
            }

            // Uses rows +9 to +19 and writes no unit column.
            if (cfg_9141SPRT != null)
            {
                data.Add(new NPOIValue(sheetName, p_spaceRow + 9, p_spaceCol, cfg_9141SPRT.WireType.WireName));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 10, p_spaceCol, cfg_9141SPRT.LRType));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 11, p_spaceCol, cfg_9141SPRT.HRType));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 12, p_spaceCol, cfg_9141SPRT.Rtp));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 13, p_spaceCol, cfg_9141SPRT.a));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 14, p_spaceCol, cfg_9141SPRT.a4));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 15, p_spaceCol, cfg_9141SPRT.b));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 16, p_spaceCol, cfg_9141SPRT.b4));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 17, p_spaceCol, cfg_9141SPRT.c));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 18, p_spaceCol, cfg_9141SPRT.d));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 19, p_spaceCol, cfg_9141SPRT.IsSmartSensor));
                data.Add(new NPOIValue(sheetName, p_spaceRow - 23, 2, p_data.NominalRefEValueUnitString));
            }

            // Uses a subset of those rows (+9, +12 to +15, +19), leaving +10 and +11 unwritten.
            if (cfg_9120RTD != null)
            {
                data.Add(new NPOIValue(sheetName, p_spaceRow + 9, p_spaceCol, cfg_9120RTD.WireType.WireName));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 12, p_spaceCol, cfg_9120RTD.R0));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 13, p_spaceCol, cfg_9120RTD.a));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 14, p_spaceCol, cfg_9120RTD.b));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 15, p_spaceCol, cfg_9120RTD.c));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 19, p_spaceCol, cfg_9120RTD.IsSmartSensor));
                data.Add(new NPOIValue(sheetName, p_spaceRow - 23, 2, p_data.NominalRefEValueUnitString));

            }

            // These rows are written for every indicator type, and also when none matches. Row
            // +21's unit joins the E-value unit and the shared temperature unit, e.g. U and T give
            // "U/T". TemperatureUnit must already be set here, since ToString is called on it.
            data.Add(new NPOIValue(sheetName, p_spaceRow + 20, p_spaceCol, p_data.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, p_spaceRow + 20, p_spaceCol + 2, p_data.NominalRefEValueUnitString));
            
            data.Add(new NPOIValue(sheetName, p_spaceRow + 21, p_spaceCol, p_data.RefDCValueString)); 
            data.Add(new NPOIValue(sheetName, p_spaceRow + 21, p_spaceCol + 2, p_data.NominalRefEValueUnitString + "/" + this.TemperatureUnit.ToString()));
            
            data.Add(new NPOIValue(sheetName, p_spaceRow + 22, p_spaceCol, p_data.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, p_spaceRow + 22, p_spaceCol + 2, this.TemperatureUnit));
            
            data.Add(new NPOIValue(sheetName, p_spaceRow + 23, p_spaceCol, p_data.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, p_spaceRow + 23, p_spaceCol + 1, p_data.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, p_spaceRow + 23, p_spaceCol + 2, this.TemperatureUnit));
            
            data.Add(new NPOIValue(sheetName, p_spaceRow + 24, p_spaceCol, p_data.ERefCorrectionValue));
            
            // UUT correction, nominal E value and nominal DC value go to column 13 on rows +0 to
            // +2, with units in column 15. TestData must be a TemperatureTestData here because its
            // unit string is read straight from the cast result.
            data.Add(new NPOIValue(sheetName, p_spaceRow, p_spaceCol + 6, p_data.EUUTCorrectionValue));
            data.Add(new NPOIValue(sheetName, p_spaceRow, p_spaceCol + 8, (p_data.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            
            data.Add(new NPOIValue(sheetName, p_spaceRow + 1, p_spaceCol + 6, p_data.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, p_spaceRow + 1, p_spaceCol + 8, (p_data.TestData as TemperatureTestData).DUTOutputSingalUnitString));

            data.Add(new NPOIValue(sheetName, p_spaceRow + 2, p_spaceCol + 6, p_data.NominalUUTDCString));
            // This DC unit reads the set point of the data passed in, whereas row +21 reads the
            // shared TemperatureUnit.
            data.Add(new NPOIValue(sheetName, p_spaceRow + 2, p_spaceCol + 8, "mV/" + p_data.TemperatureSetPoint.Unit.ToString()));

            // The electrical reference's details are added only when one is present, in column 13
            // on rows +18 to +22.
            if (p_data.EReference != null)
            {
                data.Add(new NPOIValue(sheetName, p_spaceRow + 18, p_spaceCol + 6, p_data.EReference.DeviceName));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 19, p_spaceCol + 6, p_data.EReference.Manufacturer));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 20, p_spaceCol + 6, p_data.EReference.DeviceNo));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 21, p_spaceCol + 6, p_data.EReference.CertNo));
                data.Add(new NPOIValue(sheetName, p_spaceRow + 22, p_spaceCol + 6, p_data.EReference.LabDeviceNo));

            }

            // These unit labels land on the rows that GetData_TestPointData uses for nominal E
            // value, nominal DC value and e (41, 42 and 43 for point 0), one column left of group
            // 0's first column.
            data.Add(new NPOIValue(sheetName, p_spaceRow - 11, 2, "mV"));
            data.Add(new NPOIValue(sheetName, p_spaceRow - 10, 2, "mV/" + p_data.TemperatureSetPoint.Unit.ToString()));
            data.Add(new NPOIValue(sheetName, p_spaceRow - 9, 2, "mV"));

            return data;
        }

        /// <summary>
        /// 每个测试点每组的测试数据
        /// </summary>
        /// <param name="data">数据集合</param>
        /// <param name="sPBase">测试点数据基类</param>
        /// <param name="sheetName">表名</param>
        /// <param name="point">测试点</param>
        /// <param name="group">组数，从0开始</param>
        /// <returns>数据集合</returns>
        protected List<NPOIValue> GetData_TestPointData(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase,
            string sheetName, int point, int group)
        {
            // For point 1, group 2: readings start at row 100 and column 15 (3 + 2·6). Each
            // reading row fills six columns: reference, reference EMF and reference cold-end
            // temperature, then UUT, UUT EMF and UUT cold-end temperature.
            int p_spaceRow = 30 + point * POINTSPACE;
            int p_spaceCol = 3 + group * GROUPSPACE;

            var p_data = sPBase as NobleMetalTCSetPointData;//数据
            if (p_data == null)
                return data;

            // RefData sets the row count. The other five lists are indexed with the same i, so
            // each must have at least RefData.Count items or indexing fails.
            for (int i = 0; i < p_data.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, p_spaceRow + i, p_spaceCol, p_data.RefData[i].BindingString));
                data.Add(new NPOIValue(sheetName, p_spaceRow + i, p_spaceCol + 1, p_data.RefElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, p_spaceRow + i, p_spaceCol + 2, p_data.CoolEndRefTemperatureData[i].BindingString));

                data.Add(new NPOIValue(sheetName, p_spaceRow + i, p_spaceCol + 3, p_data.UUTData[i].BindingString));
                data.Add(new NPOIValue(sheetName, p_spaceRow + i, p_spaceCol + 4, p_data.UUTElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, p_spaceRow + i, p_spaceCol + 5, p_data.CoolEndUUTTemperatureData[i].BindingString));

            }

            // Averages sit 10 rows below the first reading, so the block has room for ten
            // readings. Nominal UUT E value, nominal DC and e follow on rows +11 to +13 in the
            // group's first column.
            data.Add(new NPOIValue(sheetName, p_spaceRow + 10, p_spaceCol, p_data.RefAverageString));
            data.Add(new NPOIValue(sheetName, p_spaceRow + 10, p_spaceCol + 1, p_data.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, p_spaceRow + 10, p_spaceCol + 2, p_data.CoolEndRefTemperatureString));

            data.Add(new NPOIValue(sheetName, p_spaceRow + 10, p_spaceCol + 3, p_data.UUTAverageString));
            data.Add(new NPOIValue(sheetName, p_spaceRow + 10, p_spaceCol + 4, p_data.UUTElectricityAverageString));
            data.Add(new NPOIValue(sheetName, p_spaceRow + 10, p_spaceCol + 5, p_data.CoolEndUUTTemperatureString));

            data.Add(new NPOIValue(sheetName, p_spaceRow + 11, p_spaceCol, p_data.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, p_spaceRow + 12, p_spaceCol, p_data.NominalUUTDCString));

            data.Add(new NPOIValue(sheetName, p_spaceRow + 13, p_spaceCol, p_data.eString));

            return data;
        }

        /// <summary>
        /// 生成结论描述
        /// </summary>
        /// <returns>结论描述</returns>
        protected override string GetConclusionDescription()
        {
            // The conclusion is formatted from itemStr with no arguments, so the result is exactly
            // itemStr.
            string itemStr = string.Empty;
            return string.Format(itemStr);
        }
    }
}
