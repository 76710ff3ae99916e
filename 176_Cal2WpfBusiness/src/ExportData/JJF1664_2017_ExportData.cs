/*
 * Builds the cell values that the export writes into worksheet templates for temperature display
 * gauges recorded as Pro_JJF1664_2017_TestData, and chooses which template sheets to keep. Each
 * override first takes the list from Pro_ExportDataBase and then appends entries, given as sheet,
 * row, column and value. These entries are added only when the record's UUT info, test data or
 * profile casts to the expected Pro_ type, so a failed cast returns the base list unchanged. The
 * raw-record method gives each channel its own 25-column band, with per-cycle reading blocks above
 * row 239 and a per-point table of averages and errors from row 239 down. Sheet selection depends
 * on the gauge's deviation-simulation flag, the export type and the calibration pass status.
 */
#pragma warning disable CS1591

namespace Cal2.Wpf.Business.ExportData
{
    using System.Collections.Generic;
    using Cal2.DomainModel.Calibration;
    using Cal2.SpreadSheet.CertificateTemplate;
    using Cal2.DomainModel.Common;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.SpreadSheet;
    using Cal2.MetrologyBase;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.Wpf.Business.Helper;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.TestData.ProcessNew;
    using Cal2.DomainModel.Calibration.SetPointData.ProcessNew.SetPointData.Temperature;
    using Cal2.DomainModel.Calibration.Profiles.Process;

    /// <summary>
    /// 所有电信号测温表测试项与模板工作表映射数据
    /// </summary>
    public class JJF1664_2017_ExportData : Pro_ExportDataBase
    {
        /// <summary>
        /// These are resource keys rather than sheet names: AllSheetNames appends them unconverted,
        /// while GetRemainingTemplateSheetNames passes them through
        /// ConvertLanguageResourceToSheetName before returning them.
        /// </summary>
        private const string SHEETNAME_SELVENO_DEVIATION_CERTIFICATE = "LANG_TEMPLATES_SHEETNAME_SELVENO_DEVIATION_CERTIFICATE";
        private const string SHEETNAME_SELVENO_DEVIATION_NOTICE = "LANG_TEMPLATES_SHEETNAME_SELVENO_DEVIATION_NOTICE";
        private const string SHEETNAME_SELVENO_NOTICE_DIGITAL = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_DIGITAL";
        private const string SHEETNAME_SELVENO_NOTICE_FULLRANGE = "LANG_TEMPLATES_SHEETNAME_SELVENO_SELVENO_NOTICE_FULLRANGE";
        private const string SHEETNAME_SELVENO_NOTICE_DEVIATION = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_DEVIATION";

        #region 信息表 映射数据

        /// <summary>
        /// 获取电信号测温表信息映射数据
        /// </summary>
        public override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // The base entries come first, and the gauge-specific cells below are appended to that
            // same list.
            List<NPOIValue> values = base.GetInfo_UUTInfo_UUTIndexInfo();
            Pro_TemperatureDisplayGaugeInfo displayGaugeInfo =
                CalRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo;

            // If the UUT info is not a Pro_TemperatureDisplayGaugeInfo, the cast yields null and
            // only the base entries are returned. Otherwise values fill column 3 of the info sheet
            // on every second row from 27 to 41.
            if (displayGaugeInfo != null)
            {
                //输入信号类型
                values.Add(new NPOIValue(this.InfoSheetName, 27, 3, displayGaugeInfo.InputSignalType.Name));
                //电学单位
                values.Add(new NPOIValue(this.InfoSheetName, 29, 3, displayGaugeInfo.ElectricalUnitString));
                //子类型
                values.Add(new NPOIValue(this.InfoSheetName, 31, 3, displayGaugeInfo.SubUUTType.Name));
                //测温计类型
                values.Add(new NPOIValue(this.InfoSheetName, 33, 3, displayGaugeInfo.SelectedSimulationType.TypeName));
                //偏差值
                values.Add(new NPOIValue(this.InfoSheetName, 35, 3, displayGaugeInfo.NegativeDeviationValue));
                //偏差值
                values.Add(new NPOIValue(this.InfoSheetName, 37, 3, displayGaugeInfo.PositiveDeviationValue));
                //重复测量次数
                values.Add(new NPOIValue(this.InfoSheetName, 39, 3, displayGaugeInfo.RepeatabilityDescription));
                //工频电源电压值
                values.Add(new NPOIValue(this.InfoSheetName, 41, 3, displayGaugeInfo.PowerSupplyValueStr));

                // The cold-junction state comes from the calibration profile, not the UUT info, so
                // it needs its own cast. With any other profile type, row 43 keeps whatever the
                // template holds.
                Pro_Display_CalibrationProfile selveno_Profile =
                    CalRecord.TestData.Profile as Pro_Display_CalibrationProfile;
                if (selveno_Profile != null)
                    //冷端温度
                    values.Add(new NPOIValue(InfoSheetName, 43, 3, selveno_Profile.CJCStateDescription));

            }


            return values;
        }
        #endregion 信息表 映射数据

        #region Sheet1 校准结果 数据

        /// <summary>
        /// 获取数字温度显示仪表“校准结果”Sheet页"信息"部分映射数据
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // The three test-item settings go into column 20 of the info sheet on rows 9, 11 and
            // 13, each turned into cell text by GetCalItemSettingTxt.
            List<NPOIValue> values = base.GetInfo_CalibrationResultInfo();
            // This method reads the TestData property, whereas the two data-sheet methods below
            // work on the test data passed in as an argument.
            Pro_JJF1664_2017_TestData jjf1664_2017_TestData = TestData as Pro_JJF1664_2017_TestData;


            if (jjf1664_2017_TestData != null)
            {
                //测量误差
                values.Add(new NPOIValue(this.InfoSheetName, 9, 20,
                    GetCalItemSettingTxt(jjf1664_2017_TestData.TestItemOfReadingErrorWithCode)));
                //滞后误差
                values.Add(new NPOIValue(this.InfoSheetName, 11, 20,
                    GetCalItemSettingTxt(jjf1664_2017_TestData.TestItemOfHysteresisErrorWithCode)));
                //绝缘电阻
                values.Add(new NPOIValue(this.InfoSheetName, 13, 20,
                    GetCalItemSettingTxt(jjf1664_2017_TestData.TestItemOfInsulationResistanceWithCode)));
            }

            return values;
        }
        #endregion Sheet1 校准结果 数据

        #region Sheet3 检验原始记录 数据

        /// <summary>
        /// 获取数字温度显示仪表“检验原始记录”Sheet页"数据"部分映射数据
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // sheetName is passed in, so the same layout is written to whichever record sheet the
            // caller names.
            List<NPOIValue> values = base.GetData_TestDataInfo(testDataBase, sheetName);
            Pro_JJF1664_2017_TestData jjF1664TestData = testDataBase as Pro_JJF1664_2017_TestData;

            if (jjF1664TestData != null)
            {
                // The profile supplies the channel count and the cycle count that size both loops
                // below.
                Pro_Display_CalibrationProfile profile = jjF1664TestData.Profile as Pro_Display_CalibrationProfile;
                // With no set points, nothing beyond the base entries is written, so both the
                // cycle blocks and the average table stay as the template has them.
                if (
                    jjF1664TestData.SetPointDatas != null && jjF1664TestData.SetPointDatas.Count > 0 
                    )
                {
                    // There is one pass per channel, and each channel writes all of its set points
                    // into its own band of columns.
                    int multiswitchCount = profile.ChannelsCount;
                    // This is the number of reading cycles per set point; each cycle gets its own
                    // 72-row block.
                    int cyc = profile.Cycles;//循环次数
                    for (int m = 0; m < multiswitchCount; m++)
                    {
                        // Every column shifts by 25 per channel. Channel 0 uses columns 1 to 14,
                        // and channel 1 starts at column 26, so the indication-error column 13
                        // becomes 38 for channel 1.
                        int m_i = 25 * m;
                        // j counts set points within the current channel and restarts at 0 for
                        // each channel, so every channel's points start on the same rows.
                        int j = 0;
                        foreach (Pro_Display_SetPointData item in jjF1664TestData.SetPointDatas)
                        {
                            // ChannelDataList is indexed by channel number m, so each set point
                            // needs at least ChannelsCount entries. The channel data supplies the
                            // nominal values, deviations and averages written below.
                            var setpoint_m = item.ChannelDataList[m] as Pro_Display_ChannelData;

                            // The inner loop writes one three-row block per cycle; the averages
                            // after it are written once per point.
                            for (int k = 0; k < cyc; k++)
                            {
                                // Cycles below 3 start every 72 rows; from cycle 3 on, one extra
                                // 72-row block is skipped. Cycle 2 starts at row offset 144, cycle
                                // 3 at 288, not 216, which leaves rows 239 onward free for the
                                // average table. Point j then moves down 3 rows inside its block:
                                // cycle 1, point 2 lands at 23 + 72 + 6 = 101.
                                int k_i = k < 3 ? 72 * k : 72 * (k + 1);
                                k_i = k_i + 3 * j;

                                // The per-cycle readings come from GetSetPointData(k), while the
                                // nominal and deviation cells written next come from the channel
                                // data and repeat unchanged in every cycle.
                                var data = setpoint_m.GetSetPointData(k) as Pro_Display_SingleCyclePointData;
                                //点号
                                values.Add(new NPOIValue(sheetName, 23 + k_i, 1 + m_i, item.SequenceNumber));
                                //设定值
                                values.Add(new NPOIValue(sheetName, 23 + k_i, 2 + m_i, item.SetPoint));

                                // Column 3 holds the deviation on the block's three rows: negative
                                // first, a literal 0 in the middle and positive last. For cycle 0,
                                // point 0 these are rows 23, 24 and 25, and column 4 holds the
                                // matching nominal values.
                                values.Add(new NPOIValue(sheetName, 23 + k_i, 3 + m_i, setpoint_m.NegativeDeviationValue));
                                values.Add(new NPOIValue(sheetName, 24 + k_i, 3 + m_i, 0));
                                values.Add(new NPOIValue(sheetName, 25 + k_i, 3 + m_i, setpoint_m.PositiveDeviationValue));


                                values.Add(new NPOIValue(sheetName, 23 + k_i, 4 + m_i, setpoint_m.NegativeNominalValueStr));
                                values.Add(new NPOIValue(sheetName, 24 + k_i, 4 + m_i, setpoint_m.NominalValueStr));
                                values.Add(new NPOIValue(sheetName, 25 + k_i, 4 + m_i, setpoint_m.PositiveNominalValueStr));


                                //标准仪器（标准热电阻）显在执行在标准温度（设定值）时的零偏差值两位小数
                                values.Add(new NPOIValue(sheetName, 24 + k_i, 5 + m_i, data.AscRefEMFZeroDeviationValueStr));
                                values.Add(new NPOIValue(sheetName, 25 + k_i, 5 + m_i, data.AscRefEMFPositiveDeviationValueStr));

                                // The descending reference readings fill the negative and zero
                                // rows, mirroring the ascending ones above, which fill the zero
                                // and positive rows. Each column therefore leaves one cell of the
                                // block empty.
                                values.Add(new NPOIValue(sheetName, 23 + k_i, 6 + m_i, data.DescRefEMFNegativeDeviationValueStr));
                                values.Add(new NPOIValue(sheetName, 24 + k_i, 6 + m_i, data.DescRefEMFZeroDeviationValueStr));


                                //被校准温度指示值
                                values.Add(new NPOIValue(sheetName, 24 + k_i, 7 + m_i, data.AscUUTValueStr));
                                // The UUT indications follow the same split: ascending values go
                                // in column 7 on the zero and positive rows, and descending values
                                // in column 8 on the negative and zero rows.
                                values.Add(new NPOIValue(sheetName, 25 + k_i, 7 + m_i, data.AscUUTPositiveDeviationValueStr));
                                values.Add(new NPOIValue(sheetName, 23 + k_i, 8 + m_i, data.DescUUTNegativeDeviationValueStr));
                                values.Add(new NPOIValue(sheetName, 24 + k_i, 8 + m_i, data.DescUUTValueStr));
                            }
                            //示值差
                            values.Add(new NPOIValue(sheetName, 239 + 3 * j, 1 + m_i, setpoint_m.CalibrationPoint.SequenceNumber));
                            // Rows in the average table depend only on j, not on the cycle count:
                            // point 0 uses rows 239 to 241, and point 2 uses rows 245 to 247.
                            values.Add(new NPOIValue(sheetName, 239 + 3 * j, 2 + m_i, setpoint_m.CalibrationPoint.BindingSetPoint));

                            values.Add(new NPOIValue(sheetName, 239 + 3 * j, 3 + m_i, setpoint_m.NegativeDeviationValue));
                            // The middle row again gets a literal 0, as in the cycle blocks, so
                            // the three deviation rows line up with the nominal values in column
                            // 4.
                            values.Add(new NPOIValue(sheetName, 240 + 3 * j, 3 + m_i, 0));
                            values.Add(new NPOIValue(sheetName, 241 + 3 * j, 3 + m_i, setpoint_m.PositiveDeviationValue));


                            values.Add(new NPOIValue(sheetName, 239 + 3 * j, 4 + m_i, setpoint_m.NegativeNominalValueStr));
                            values.Add(new NPOIValue(sheetName, 240 + 3 * j, 4 + m_i, setpoint_m.NominalValueStr));
                            values.Add(new NPOIValue(sheetName, 241 + 3 * j, 4 + m_i, setpoint_m.PositiveNominalValueStr));


                            //显在执行在（标准热电阻）标准温度（设定值）时的示值的平均值
                            values.Add(new NPOIValue(sheetName, 240 + 3 * j, 5 + m_i, setpoint_m.AscRefElectricAverageValueStr));
                            // Columns 5 to 8 repeat the ascending and descending row split of the
                            // cycle blocks, but now hold averages over all cycles; columns 9 to 12
                            // apply the same split to the reading errors of those averages.
                            values.Add(new NPOIValue(sheetName, 241 + 3 * j, 5 + m_i, setpoint_m.AscRefElectricPositiveDeviationAverageValueStr));

                            values.Add(new NPOIValue(sheetName, 239 + 3 * j, 6 + m_i, setpoint_m.DescRefElectricNegativeDeviationAverageValueStr));
                            values.Add(new NPOIValue(sheetName, 240 + 3 * j, 6 + m_i, setpoint_m.DescRefElectricAverageValueStr));


                            //数字温度显在执行在被校温度指示值的示值的平均值
                            values.Add(new NPOIValue(sheetName, 240 + 3 * j, 7 + m_i, setpoint_m.AscUUTAverageValueStr));
                            values.Add(new NPOIValue(sheetName, 241 + 3 * j, 7 + m_i, setpoint_m.AscUUTPositiveDeviationAverageValueStr));
                            values.Add(new NPOIValue(sheetName, 239 + 3 * j, 8 + m_i, setpoint_m.DescUUTNegativeDeviationAverageValueStr));
                            values.Add(new NPOIValue(sheetName, 240 + 3 * j, 8 + m_i, setpoint_m.DescUUTAverageValueStr));



                            //以（标准热电阻）的值为约定真值时的数字温度显在执行在标准温度（设定值）时的示值的平均值绝对误差
                            values.Add(new NPOIValue(sheetName, 240 + 3 * j, 9 + m_i, setpoint_m.AscRefElectricAverageValueReadingErrorStr));
                            values.Add(new NPOIValue(sheetName, 241 + 3 * j, 9 + m_i,
                                setpoint_m.AscRefElectricPositiveDeviationAverageValueReadingErrorStr));

                            values.Add(new NPOIValue(sheetName, 239 + 3 * j, 10 + m_i,
                                setpoint_m.DescRefElectricNegativeDeviationAverageValueReadingErrorStr));
                            values.Add(new NPOIValue(sheetName, 240 + 3 * j, 10 + m_i,
                                setpoint_m.DescRefElectricAverageValueReadingErrorStr));

                            //以（标准热电阻）的值为约定真值时的数字温度显在执行在被校温度读数的的绝对误差
                            values.Add(new NPOIValue(sheetName, 240 + 3 * j, 11 + m_i, setpoint_m.AscUUTAverageValueReadingErrorStr));
                            // The UUT reading errors in columns 11 and 12 use the same rows as the
                            // UUT averages in columns 7 and 8.
                            values.Add(new NPOIValue(sheetName, 241 + 3 * j, 11 + m_i,
                                setpoint_m.AscUUTPositiveDeviationAverageValueReadingErrorStr));

                            values.Add(new NPOIValue(sheetName, 239 + 3 * j, 12 + m_i,
                                setpoint_m.DescUUTNegativeDeviationAverageValueReadingErrorStr));
                            // After this last reading-error cell, the indication error and the
                            // hysteresis error follow as single values per point. They sit only on
                            // the point's first row, in columns 13 and 14.
                            values.Add(new NPOIValue(sheetName, 240 + 3 * j, 12 + m_i, setpoint_m.DescUUTAverageValueReadingErrorStr));


                            //示值误差
                            values.Add(new NPOIValue(sheetName, 239 + 3 * j, 13 + m_i, setpoint_m.ReadingErrorStr));

                            //滞后误差
                            values.Add(new NPOIValue(sheetName, 239 + 3 * j, 14 + m_i, setpoint_m.UUTHysteresisErrorStr));


                            // Advancing j moves the next point down by 3 rows, both in every cycle
                            // block and in the average table.
                            j++;
                        }

                    }

                }
            }

            // The base list comes back unchanged when the data is not Pro_JJF1664_2017_TestData or
            // has no set points.
            return values;
        }
        #endregion Sheet3 检验原始记录 数据

        #region Sheet2 项目 数据

        /// <summary>
        /// 获取数字温度显示仪表“项目”Sheet页"数据"部分映射数据
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // Column 2 takes the tolerances, the maximum errors and the two insulation-resistance
            // values on even rows 2 to 12. Column 5 takes the item codes on rows 4, 6, 8 and 18,
            // and the remark listing disabled items goes to row 2, column 6.
            List<NPOIValue> values = base.GetData_TestItemInfo(testDataBase, sheetName);
            Pro_JJF1664_2017_TestData jjF1664TestData = testDataBase as Pro_JJF1664_2017_TestData;

            // When the test data is of another type, the cast yields null and only the base
            // entries are returned.
            if (jjF1664TestData != null)
            {
                //允许误差
                values.Add(new NPOIValue(sheetName, 2, 2, jjF1664TestData.ToleranceOfReadingStr));
                //允许示值误差绝对值
                values.Add(new NPOIValue(sheetName, 4, 2, jjF1664TestData.MaxReadingErrorStr));
                //允许误差
                values.Add(new NPOIValue(sheetName, 6, 2, jjF1664TestData.ToleranceOfHysteresis));
                //允许滞后最大误差绝对值
                values.Add(new NPOIValue(sheetName, 8, 2, jjF1664TestData.MaxHysteresisErrorStr));

                //输出开路对交流电压
                values.Add(new NPOIValue(sheetName, 10, 2, jjF1664TestData.FirstInsulationResistanceValue));
                values.Add(new NPOIValue(sheetName, 12, 2, jjF1664TestData.SecondInsulationResistanceValue));

                // Row 14 gets the compensation wire only for a ProcessCalibrationProfile. For any
                // other profile, or none, that cell keeps the template's content.
                if (jjF1664TestData.Profile != null && jjF1664TestData.Profile is ProcessCalibrationProfile)
                {
                    values.Add(new NPOIValue(sheetName, 14, 2,
                   (jjF1664TestData.Profile as ProcessCalibrationProfile).CompenstationWire));
                }

                //测量误差 代号
                values.Add(new NPOIValue(sheetName, 4, 5,
                    GetCalItemSettingTxt(jjF1664TestData.TestItemOfReadingErrorWithCode)));
                //滞后误差 代号
                values.Add(new NPOIValue(sheetName, 6, 5,
                    GetCalItemSettingTxt(jjF1664TestData.TestItemOfHysteresisErrorWithCode)));
                //绝缘电阻 代号
                values.Add(new NPOIValue(sheetName, 8, 5,
                    GetCalItemSettingTxt(jjF1664TestData.TestItemOfInsulationResistanceWithCode)));
                //测量结果 代号
                values.Add(new NPOIValue(sheetName, 18, 5,
                    GetCalItemSettingTxt(jjF1664TestData.TestResultWithCode)));


                //备注 禁用项数据
                values.Add(new NPOIValue(sheetName, 2, 6, jjF1664TestData.NoPassContent));
            }

            return values;
        }
        #endregion Sheet2 项目 数据


        /// <summary>
        /// This extends the base sheet list with the five resource keys declared above,
        /// unconverted, placed after the base entries.
        /// </summary>
        public override List<string> AllSheetNames
        {
            get
            {
                List<string> allSheetNames = base.AllSheetNames;
                allSheetNames.AddRange(
                    new List<string>()
                {
                    SHEETNAME_SELVENO_DEVIATION_CERTIFICATE,
                    SHEETNAME_SELVENO_DEVIATION_NOTICE,
                    SHEETNAME_SELVENO_NOTICE_DIGITAL,
                    SHEETNAME_SELVENO_NOTICE_FULLRANGE,
                    SHEETNAME_SELVENO_NOTICE_DEVIATION,
                });
                return allSheetNames;
            }
        }

        /// <summary>
        /// Picks the template sheet to keep from three properties of the record: whether the gauge
        /// simulates deviation, whether the export is a certificate or a record, and, for
        /// certificates, the calibration result status.
        /// </summary>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            // Without info or a record, the choice falls through to the base implementation at the
            // end.
            if (info != null && info.Record != null)
            {
                Pro_TemperatureDisplayGaugeInfo displayGaugeInfo =
              info.Record.UUTInfo as Pro_TemperatureDisplayGaugeInfo;

                // Deviation-simulation gauges have their own certificate, notice and record
                // sheets. The other branch uses SHEETNAME_SELVENO_CERTIFICATE and
                // SHEETNAME_SELVENO_NOTICE, plus a digital or full-range record sheet.
                if (displayGaugeInfo.IsDeviationSimulationGauge)
                {
                    // A certificate export whose calibration result has Pass status keeps the
                    // deviation certificate; any other status keeps the deviation notice instead.
                    if (info.ExportType.ID == SheetType.Certificate.ID)
                    {
                        if (
                            info.Record.CalibrationInfo.CalibrationResult.StatusID ==
                            CalibrationRecordTestItemStatus.Pass.StatusID
                            )

                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_DEVIATION_CERTIFICATE);

                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_DEVIATION_NOTICE);
                    }
                    else if (info.ExportType.ID == SheetType.Record.ID)
                    {
                        
                        // Within this branch, record exports keep the deviation record sheet
                        // without looking at the pass status.
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE_DEVIATION);


                    }

                }
                else
                {
                    // For example, a non-deviation gauge exported as a certificate with Pass
                    // status keeps SHEETNAME_SELVENO_CERTIFICATE. The same gauge exported as a
                    // record keeps SHEETNAME_SELVENO_NOTICE_DIGITAL if it is digital.
                    if (info.ExportType.ID == SheetType.Certificate.ID)
                    {
                        if (
                            info.Record.CalibrationInfo.CalibrationResult.StatusID ==
                            CalibrationRecordTestItemStatus.Pass.StatusID
                            )

                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE);

                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE);
                    }
                    else if (info.ExportType.ID == SheetType.Record.ID)
                    {
                        // IsDigitalGauge is consulted only for record exports; a gauge without
                        // that flag keeps the full-range record sheet.
                        if (displayGaugeInfo.IsDigitalGauge)
                        {
                            return  ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE_DIGITAL);
                        }

                        return  ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE_FULLRANGE);


                    }

                }
            }
  


            // This is reached when info or its record is missing, or when the export type is
            // neither Certificate nor Record in either branch.
            return base.GetRemainingTemplateSheetNames(info);
        }



        /// <summary>
        /// This delegates entirely to the base class; for this gauge type, only the choice of
        /// sheets to keep differs.
        /// </summary>
        public override List<string> GetDeletingTemplateSheetNames(CertificateExcelInfo info)
        {
            return base.GetDeletingTemplateSheetNames(info);
        }
    }

}
