/*
 * Exports calibration data for moving-coil indicator instruments into spreadsheet certificate
 * templates, as lists of NPOIValue cells that each name a sheet, a row, a column and a value. Each
 * data override first takes the list built by the base class and then appends cells for this
 * test-data type, so base cells always come first. An as cast gates each data override: when the
 * record's UUT info or test data is not of the expected type, the base list comes back unchanged.
 * Sheet selection works alongside the cells. AllSheetNames adds four record sheet keys, and
 * GetRemainingTemplateSheetNames picks which of them survive based on the profile's cycle counts
 * and switch setting.
 */
using System.Collections.Generic;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Overrides the base exporter's cell-building and sheet-selection hooks; apart from the four
    /// sheet-name keys it keeps no state of its own.
    /// </summary>
    public class JJG186_1997_ExportData : Pro_ExportDataBase
    {
        #region 模版表单
        /// <summary>
        /// 指示部分回程误差数据
        /// </summary>
        private const string SHEETNAME_SELVENO_NOTICE_INDICATOR = @"LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_INDICATOR";
        /// <summary>
        /// 稳压器部分回程误差数据
        /// </summary>
        private const string SHEETNAME_SELVENO_NOTICE_REGULATOR = @"LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_REGULATOR";
        /// <summary>
        /// 指示部分回程误差数据(3次）
        /// </summary>
        private const string SHEETNAME_SELVENO_NOTICE_INDICATOR3 = @"LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_INDICATOR3";
        /// <summary>
        /// 稳压器部分回程误差数据(3次）
        /// </summary>
        private const string SHEETNAME_SELVENO_NOTICE_REGULATOR3 = @"LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_REGULATOR3";
        #endregion

        /// <summary>
        /// Appends the gauge-specific index fields to the UUT info sheet, in column 3 on rows 27,
        /// 29 and 31, one every second row.
        /// </summary>
        public override List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> npoiValueList = base.GetInfo_UUTInfo_UUTIndexInfo();
            // When the record's UUT info is some other type, the cast yields null and the base
            // list is returned with nothing added.
            var UUT = CalRecord.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo;
            if (UUT != null)
            {
                // The signal type's Name is written, not the type object itself; the unit and dial
                // form are written as they are.
                npoiValueList.Add(new NPOIValue(InfoSheetName, 27, 3, UUT.InputSignalType.Name));//输入信号种类
                npoiValueList.Add(new NPOIValue(InfoSheetName, 29, 3, UUT.InputSignalElectricUnit));//输入信号单位
                npoiValueList.Add(new NPOIValue(InfoSheetName, 31, 3, UUT.SubUUTType));//表盘形式
            }
            return npoiValueList;
        }

        /// <summary>
        /// Writes the setting text of ten test items into column 20 of the info sheet, one item
        /// every second row from 7 to 25; for example the hysteresis item is the third, so it lands
        /// at row 7 + 2 × 2 = 11. GetData_TestItemInfo writes the same ten items, in the same
        /// order, to column 3 of its own sheet.
        /// </summary>
        protected override List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> npoiValueList = base.GetInfo_CalibrationResultInfo();
            // Only JJG186_1997 test data adds cells here; any other test-data type leaves the base
            // result as it is.
            var testdata = this.TestData as Pro_JJG186_1997_TestData;
            if (testdata != null)
            {
                npoiValueList.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(this.InfoSheetName, 7, 20, this.GetCalItemSettingTxt(testdata.TestItemOfAppearanceCheckWithCode)));//外观和各部件正常工作检查
                npoiValueList.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(this.InfoSheetName, 9, 20, this.GetCalItemSettingTxt(testdata.TestItemOfReadingErrorWithCode)));//示值误差
                npoiValueList.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(this.InfoSheetName, 11, 20, this.GetCalItemSettingTxt(testdata.TestItemOfHysteresisErrorWithCode)));//回程误差
                npoiValueList.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(this.InfoSheetName, 13, 20, this.GetCalItemSettingTxt(testdata.TestItemOfRepeatabilityErrorWithCode)));//重复性
                npoiValueList.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(this.InfoSheetName, 15, 20, this.GetCalItemSettingTxt(testdata.TestItemOfTiltErrorWithCode)));//偏斜误差
                npoiValueList.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(this.InfoSheetName, 17, 20, this.GetCalItemSettingTxt(testdata.TestItemOfInsulationResistanceWithCode)));//绝缘电阻
                npoiValueList.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(this.InfoSheetName, 19, 20, this.GetCalItemSettingTxt(testdata.TestItemOfInsulationStrengthWithCode)));//绝缘强度
                npoiValueList.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(this.InfoSheetName, 21, 20, this.GetCalItemSettingTxt(testdata.TestItemOfSetPointWithCode)));//设定点误差
                npoiValueList.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(this.InfoSheetName, 23, 20, this.GetCalItemSettingTxt(testdata.TestItemOfSwitchWithCode)));//设定点回差
                npoiValueList.Add(new Cal2.SpreadSheet.CertificateTemplate.NPOIValue(this.InfoSheetName, 25, 20, this.GetCalItemSettingTxt(testdata.TestItemOfSwitchRepeatabilityErrorWithCode)));//重复性
            }
            return npoiValueList;
        }

        /// <summary>
        /// Lays out the per-point tables on the given sheet. The process table starts at row 34
        /// with one row per set point. When switch checking is on, a switch table follows, starting
        /// at row 78. Each row index is startRow plus offset, and offset counts only the points
        /// actually written.
        /// </summary>
        protected override List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> GetData_TestDataInfo(Cal2.DomainModel.Calibration.TestData.TestDataBase testDataBase, string sheetName)
        {
            // The base cells come first; everything below is appended after them, on the same
            // sheetName the caller passed in.
            List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> npoiValueList = base.GetData_TestDataInfo(testDataBase, sheetName);
            var testdata = testDataBase as Pro_JJG186_1997_TestData;
            // startRow and offset are reused for the switch table, which resets both before its
            // own loop.
            int startRow = 34;
            int offset = 0;
            if (testdata != null)
            {
                // A null or empty process list writes no process rows, but the switch table below
                // is still considered.
                if (testdata.SourceProcessData != null && testdata.SourceProcessData.Count > 0)
                {
                    foreach (Pro_MovingCoilIndicator_SetPointData processdata in testdata.SourceProcessData)
                    {
                        // Null entries are skipped before offset is incremented, so they leave no
                        // blank rows; with points [A, null, B], A goes to row 34 and B to row 35.
                        if (processdata == null)
                        {
                            continue;
                        }
                        // Columns 0 to 2 hold the sequence number, the bound set point and the
                        // reference value. They are written for every non-null point, whether or
                        // not it has cycle data.
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 0, processdata.CalibrationPoint.SequenceNumber));//序号
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 1, processdata.BindingSetPoint));//设定点
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 2, processdata.UUTRefMEFValueStr));//被校仪表输出或标准仪器的示值
                        // Cycle columns are written only when the point has set-point data.
                        // Otherwise columns 3 to 14 stay empty, while the summary columns 15 to 21
                        // are still filled.
                        if (processdata.SetPointDataList != null && processdata.SetPointDataList.Count > 0)
                        {
                            // Each cycle owns four adjacent columns, in the order ascending value,
                            // descending value, ascending error, descending error, starting at 3 +
                            // 4 × (cycle − 1). Cycle 1 uses columns 3–6, cycle 2 uses 7–10 and
                            // cycle 3 uses 11–14. A null cycle leaves its four columns blank and
                            // does not shift the later cycles.
                            if (processdata.DataCycle1 != null)
                            {
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 3, (processdata.DataCycle1 as Pro_MovingCoilIndicator_SingleCyclePointData).AscRefEMFValueStr));//各读数值(上行上升)(第一循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 4, (processdata.DataCycle1 as Pro_MovingCoilIndicator_SingleCyclePointData).DescRefEMFValueStr));//各读数值(上行下降)(第一循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 5, (processdata.DataCycle1 as Pro_MovingCoilIndicator_SingleCyclePointData).AscRefEMFErrorStr));//各读数示值偏差(上行上升)(第一循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 6, (processdata.DataCycle1 as Pro_MovingCoilIndicator_SingleCyclePointData).DescRefEMFErrorStr));//各读数示值偏差(上行下降)(第一循环)
                            }
                            if (processdata.DataCycle2 != null)
                            {
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 7, (processdata.DataCycle2 as Pro_MovingCoilIndicator_SingleCyclePointData).AscRefEMFValueStr));//各读数值(上行上升)(第二循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 8, (processdata.DataCycle2 as Pro_MovingCoilIndicator_SingleCyclePointData).DescRefEMFValueStr));//各读数值(上行下降)(第二循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 9, (processdata.DataCycle2 as Pro_MovingCoilIndicator_SingleCyclePointData).AscRefEMFErrorStr));//各读数示值偏差(上行上升)(第二循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 10, (processdata.DataCycle2 as Pro_MovingCoilIndicator_SingleCyclePointData).DescRefEMFErrorStr));//各读数示值偏差(上行下降)(第二循环)
                            }
                            if (processdata.DataCycle3 != null)
                            {
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 11, (processdata.DataCycle3 as Pro_MovingCoilIndicator_SingleCyclePointData).AscRefEMFValueStr));//各读数值(上行上升)(第三循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 12, (processdata.DataCycle3 as Pro_MovingCoilIndicator_SingleCyclePointData).DescRefEMFValueStr));//各读数值(上行下降)(第三循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 13, (processdata.DataCycle3 as Pro_MovingCoilIndicator_SingleCyclePointData).AscRefEMFErrorStr));//各读数示值偏差(上行上升)(第三循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 14, (processdata.DataCycle3 as Pro_MovingCoilIndicator_SingleCyclePointData).DescRefEMFErrorStr));//各读数示值偏差(上行下降)(第三循环)
                            }
                        }
                        // Summary columns 15 to 21 follow the third cycle's block. They hold the
                        // averages and maximum errors for each direction, the hysteresis error,
                        // and the repeatability for each direction.
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 15, processdata.AscRefEMFAverageStr));//平均值(上行上升)
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 16, processdata.DescRefEMFAverageStr));//平均值(上行下降)
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 17, processdata.AscMaxRefEMFErrorStr));//最大偏差(上行上升)
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 18, processdata.DescMaxRefEMFErrorStr));//最大偏差(上行下降)
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 19, processdata.HysteresisErrorStr));//校前回程误差
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 20, processdata.AscEMFRepeatedValueStr));//EMF重复性(上行上升)
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 21, processdata.DescEMFRepeatedValueStr));//EMF重复性(上行下降)
                        // Advancing offset only here keeps exactly one row per written point. Rows
                        // 34 through 77 lie before the switch table's fixed start at row 78, which
                        // gives room for 44 process points.
                        offset++;
                    }

                }
                // The switch table depends on the profile's IsCheckSwitchValue flag as well as on
                // having switch points. GetRemainingTemplateSheetNames reads the same flag to
                // decide whether a regulator sheet is kept.
                if ((testdata.Profile as Pro_MovingCoil_IndicatorCalibrationProfile).IsCheckSwitchValue && testdata.SwitchProcessData != null && testdata.SwitchProcessData.Count > 0)
                {
                    // The switch table always starts at row 78, however many process rows were
                    // written, and offset restarts at zero.
                    startRow = 78;
                    offset = 0;
                    foreach (ProSwitch_MovingCoilIndicator_SetPointData switchData in testdata.SwitchProcessData)
                    {
                        // As in the process table, null switch points are skipped without
                        // consuming a row.
                        if (switchData == null)
                        {
                            continue;
                        }
                        // The first three columns mirror the process table: sequence number, bound
                        // set point and reference value.
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 0, switchData.CalibrationPoint.SequenceNumber));//序号
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 1, switchData.BindingSetPoint));//设定点
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 2, switchData.UUTRefMEFValueStr));//被校仪表输出或标准仪器的示值
                        if (switchData.SetPointDataList != null && switchData.SetPointDataList.Count > 0)
                        {
                            // Each switch cycle owns seven columns starting at 3 + 7 × (cycle −
                            // 1). They hold the ascending and descending reference values with
                            // their average, the same three for the switch readings, and then that
                            // cycle's set-point deviation. Cycle 1 uses columns 3–9, cycle 2 uses
                            // 10–16 and cycle 3 uses 17–23.
                            if (switchData.DataCycle1 != null)
                            {
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 3, (switchData.DataCycle1 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).AscRefEMFValueStr));//标准器的示值(上行上升)(第一循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 4, (switchData.DataCycle1 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).DescRefEMFValueStr));//标准器的示值(上行下降)(第一循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 5, (switchData.DataCycle1 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).RefEMFAverageStr));//标准器的示值均值(第一循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 6, (switchData.DataCycle1 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).AscRefSwitchEMFValueStr));//标准器的示值(下行上升)(第一循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 7, (switchData.DataCycle1 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).DescRefSwitchEMFValueStr));//标准器的示值(下行下降)(第一循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 8, (switchData.DataCycle1 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).RefSwitchEMFAverageStr));//标准器的示值均值(第一循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 9, (switchData.DataCycle1 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).SetPointDeviationStr));//设定点误差
                            }
                            if (switchData.DataCycle2 != null)
                            {
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 10, (switchData.DataCycle2 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).AscRefEMFValueStr));//标准器的示值(上行上升)(第二循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 11, (switchData.DataCycle2 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).DescRefEMFValueStr));//标准器的示值(上行下降)(第二循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 12, (switchData.DataCycle2 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).RefEMFAverageStr));//标准器的示值均值(第二循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 13, (switchData.DataCycle2 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).AscRefSwitchEMFValueStr));//标准器的示值(下行上升)(第二循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 14, (switchData.DataCycle2 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).DescRefSwitchEMFValueStr));//标准器的示值(下行下降)(第二循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 15, (switchData.DataCycle2 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).RefSwitchEMFAverageStr));//标准器的示值均值(第二循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 16, (switchData.DataCycle2 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).SetPointDeviationStr));//设定点误差
                            }
                            if (switchData.DataCycle3 != null)
                            {
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 17, (switchData.DataCycle3 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).AscRefEMFValueStr));//标准器的示值(上行上升)(第三循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 18, (switchData.DataCycle3 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).DescRefEMFValueStr));//标准器的示值(上行下降)(第三循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 19, (switchData.DataCycle3 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).RefEMFAverageStr));//标准器的示值均值(第三循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 20, (switchData.DataCycle3 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).AscRefSwitchEMFValueStr));//标准器的示值(下行上升)(第三循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 21, (switchData.DataCycle3 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).DescRefSwitchEMFValueStr));//标准器的示值(下行下降)(第三循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 22, (switchData.DataCycle3 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).RefSwitchEMFAverageStr));//标准器的示值均值(第三循环)
                                npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 23, (switchData.DataCycle3 as ProSwitch_MovingCoilIndicator_SingleCyclePointData).SetPointDeviationStr));//设定点误差
                            }
                        }
                        // Columns 24 to 32 hold values taken across cycles: the four direction
                        // averages, the switch median, the set-point deviation, the switch error
                        // and the two switch repeatabilities. Column 29 holds the point-level
                        // deviation, which is separate from the per-cycle deviations in columns 9,
                        // 16 and 23.
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 24, switchData.AscRefEMFAverageValueStr));//各循环的标准器示值的平均值(上行上升)
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 25, switchData.DescRefEMFAverageValueStr));//各循环的标准器示值的平均值(上行下降)
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 26, switchData.AscRefSwitchEMFAverageValueStr));//各循环的标准器示值的平均值(下行上升)
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 27, switchData.DescRefSwitchEMFAverageValueStr));//各循环的标准器示值的平均值(下行下降)
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 28, switchData.SwitchMedianStr));//切换中值
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 29, switchData.SetPointDeviationStr));//设定点误差
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 30, switchData.SwitchErrorStr));//设定点回差
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 31, switchData.AscSwitchValueRepeatStr));//切换值重复性(上升)
                        npoiValueList.Add(new NPOIValue(sheetName, startRow + offset, 32, switchData.DescSwitchValueRepeatStr));//切换值重复性(下降)
                        offset++;
                    }
                }
            }
            return npoiValueList;
        }

        /// <summary>
        /// Fills the test-item sheet in three columns. Column 1 holds tolerance and
        /// measured-maximum pairs for six items, column 3 holds the setting text of each test item
        /// plus the verdict, and column 6 holds the list of failed items.
        /// </summary>
        protected override List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> GetData_TestItemInfo(Cal2.DomainModel.Calibration.TestData.TestDataBase testDataBase, string sheetName)
        {
            // The base cells come first; this override only appends to them.
            List<Cal2.SpreadSheet.CertificateTemplate.NPOIValue> npoiValueList = base.GetData_TestItemInfo(testDataBase, sheetName);
            var testdata = testDataBase as Pro_JJG186_1997_TestData;

            if (testdata != null)
            {
                // Each tolerance/maximum pair takes two rows and leaves the third free. Reading
                // error uses rows 2–3, hysteresis 5–6, repeatability 8–9, set point 11–12, switch
                // 14–15 and switch repeatability 17–18.
                npoiValueList.Add(new NPOIValue(sheetName, 2, 1, testdata.ToleranceOfReadingStr));//示值误差最大允许误差
                npoiValueList.Add(new NPOIValue(sheetName, 3, 1, testdata.MaxReadingErrorStr));//示值误差最大误差
                npoiValueList.Add(new NPOIValue(sheetName, 5, 1, testdata.ToleranceOfHysteresisStr));//回程误差最大允许误差
                npoiValueList.Add(new NPOIValue(sheetName, 6, 1, testdata.MaxHysteresisErrorStr));//回程误差最大误差
                npoiValueList.Add(new NPOIValue(sheetName, 8, 1, testdata.ToleranceOfRepeatStr));//重复最大允许误差
                npoiValueList.Add(new NPOIValue(sheetName, 9, 1, testdata.MaxEMFRepeatedValueStr));//重复性
                npoiValueList.Add(new NPOIValue(sheetName, 11, 1, testdata.ToleranceOfSetPointStr));//设定点最大允许误差
                npoiValueList.Add(new NPOIValue(sheetName, 12, 1, testdata.MaxSetPointErrorStr));//设定点误差
                npoiValueList.Add(new NPOIValue(sheetName, 14, 1, testdata.ToleranceOfSwitchStr));//设定点回差最大允许误差
                npoiValueList.Add(new NPOIValue(sheetName, 15, 1, testdata.MaxSwitchErrorStr));//设定点回差
                npoiValueList.Add(new NPOIValue(sheetName, 17, 1, testdata.ToleranceOfSwitchRepeatStr));//设定点回差重复最大允许误差
                npoiValueList.Add(new NPOIValue(sheetName, 18, 1, testdata.MaxEMFSwitchRepeatedValueStr));//设定点回差重复
                // The compensating-wire cell at row 20 is written only when the profile is a
                // ProcessCalibrationProfile; for any other profile that cell is left unset.
                if (testdata.Profile != null && testdata.Profile is ProcessCalibrationProfile)
                {
                    npoiValueList.Add(new NPOIValue(sheetName, 20, 1, (testdata.Profile as ProcessCalibrationProfile).CompenstationWire));//补偿导线
                }
                // Rows 2 to 11 of column 3 take the ten item settings, in the same order the info
                // sheet uses in column 20.
                npoiValueList.Add(new NPOIValue(sheetName, 2, 3, GetCalItemSettingTxt(testdata.TestItemOfAppearanceCheckWithCode)));//外观和各部件正常工作检查
                npoiValueList.Add(new NPOIValue(sheetName, 3, 3, GetCalItemSettingTxt(testdata.TestItemOfReadingErrorWithCode)));//示值误差
                npoiValueList.Add(new NPOIValue(sheetName, 4, 3, GetCalItemSettingTxt(testdata.TestItemOfHysteresisErrorWithCode)));//回程误差
                npoiValueList.Add(new NPOIValue(sheetName, 5, 3, GetCalItemSettingTxt(testdata.TestItemOfRepeatabilityErrorWithCode)));//重复性
                npoiValueList.Add(new NPOIValue(sheetName, 6, 3, GetCalItemSettingTxt(testdata.TestItemOfTiltErrorWithCode)));//偏斜误差
                npoiValueList.Add(new NPOIValue(sheetName, 7, 3, GetCalItemSettingTxt(testdata.TestItemOfInsulationResistanceWithCode)));//绝缘电阻
                npoiValueList.Add(new NPOIValue(sheetName, 8, 3, GetCalItemSettingTxt(testdata.TestItemOfInsulationStrengthWithCode)));//绝缘强度
                npoiValueList.Add(new NPOIValue(sheetName, 9, 3, GetCalItemSettingTxt(testdata.TestItemOfSetPointWithCode)));//设定点误差
                npoiValueList.Add(new NPOIValue(sheetName, 10, 3, GetCalItemSettingTxt(testdata.TestItemOfSwitchWithCode)));//设定点回差
                npoiValueList.Add(new NPOIValue(sheetName, 11, 3, GetCalItemSettingTxt(testdata.TestItemOfSwitchRepeatabilityErrorWithCode)));//重复性

                // The verdict sits at row 18 of column 3, so rows 12 to 17 of that column are not
                // written.
                npoiValueList.Add(new NPOIValue(sheetName, 18, 3, GetCalItemSettingTxt(testdata.TestResultWithCode)));//检定结论
                // The failed-item text goes to row 2 of column 6, beside the item settings.
                npoiValueList.Add(new NPOIValue(sheetName, 2, 6, testdata.NoPassContent));//不合格项目
            }
            return npoiValueList;
        }

        #region 证书文件 sheetname
        /// <summary>
        /// 获取证书所有的 sheetname
        /// </summary>
        public override List<string> AllSheetNames
        {
            // Returns the base names with the four record sheet keys appended. These are language
            // resource keys: GetRemainingTemplateSheetNames passes the same constants through
            // ConvertLanguageResourceToSheetName before using them as sheet names.
            get
            {
                List<string> sheetlist = base.AllSheetNames;
                sheetlist.AddRange(new List<string>() { SHEETNAME_SELVENO_NOTICE_INDICATOR, SHEETNAME_SELVENO_NOTICE_REGULATOR, SHEETNAME_SELVENO_NOTICE_INDICATOR3, SHEETNAME_SELVENO_NOTICE_REGULATOR3 });
                return sheetlist;
            }
        }

        /// <summary>
        /// 剩下的模版中，除了基类的要保留的模版，当前派生类中要使用的模版
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            // With no info or no record, the choice falls through to the base class. Otherwise
            // this override replaces the base choice entirely, since the base method is not called
            // in this branch.
            if (info != null && info.Record != null)
            {
                List<string> remainingsheetNameList = new List<string>();
                // The profile is read before the export type is checked, but it is used only in
                // the record branch.
                var profile = info.Record.TestData.Profile as Pro_MovingCoil_IndicatorCalibrationProfile;
                // For a certificate export the result depends only on the calibration result. A
                // pass keeps the certificate sheet and any other status keeps the notice sheet;
                // neither choice looks at cycles or switch settings.
                if (info.ExportType.ID == SheetType.Certificate.ID)
                {
                    if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE);
                    else
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE);
                }
                else if (info.ExportType.ID == SheetType.Record.ID)
                {
                    // A cycle count above one selects the three-cycle indicator sheet, so Cycles =
                    // 2 also uses it; only a count of 1 or less keeps the single-cycle sheet.
                    if (profile.Cycles > 1)
                        remainingsheetNameList.AddRange(ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE_INDICATOR3));
                    else
                        remainingsheetNameList.AddRange(ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE_INDICATOR));

                    // The regulator sheet is added only when switch checking is on, and
                    // SwitchCycle picks its variant by the same rule. For example, Cycles = 3,
                    // IsCheckSwitchValue true and SwitchCycle = 1 keep the three-cycle indicator
                    // sheet and the single-cycle regulator sheet.
                    if (profile.IsCheckSwitchValue)
                    {
                        if (profile.SwitchCycle > 1)
                            remainingsheetNameList.AddRange(ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE_REGULATOR3));
                        else
                            remainingsheetNameList.AddRange(ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE_REGULATOR));
                    }
                }
                // Export types other than certificate and record reach here with the list still
                // empty, so none of this class's sheets is kept for them.
                return remainingsheetNameList;
            }
            else
                return base.GetRemainingTemplateSheetNames(info);
        }

        /// <summary>
        /// 删除模版中，除了基类要删除的模版，当前派生类中要删除的模版
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public override List<string> GetDeletingTemplateSheetNames(CertificateExcelInfo info)
        {
            // No sheets beyond the base class's own are removed; the call only forwards to the
            // base.
            return base.GetDeletingTemplateSheetNames(info);
        }
        #endregion 
    }
}
