/*
 * Fills the cells of a calibration certificate workbook for dial pressure gauges and electric
 * contact dial pressure gauges. Each override reads the calibration record or a test data object
 * and returns a list of NPOIValue entries, each giving a sheet name, two cell coordinates and a
 * value; the base class writes these entries. Gauge details go to the info sheet. Per-point
 * readings, per-point statistics and summary maxima go to the sheet name the caller passes in.
 * GetRemainingTemplateSheetNames picks which certificate template sheet applies from the gauge
 * type, whether both as-found and as-left data exist, and the tapping and converse flags of the
 * profile.
 */
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Export adapter for ISO 17025 dial gauge records; it overrides only the cell-filling hooks
    /// and the sheet selection of PressureExportDataBase and inherits everything else.
    /// </summary>
    public class ISO17025_DialPressureGauge_ExportData : PressureExportDataBase, ITelveria
    {
        #region Constants

        /// <summary>
        /// Row where the first cycle's block of per-point readings starts on the data sheet; see
        /// the row formula in GetData_TestDataInfo.
        /// </summary>
        private const int FIRSTLINE = 59;
        /// <summary>
        /// Row distance between the blocks of consecutive cycles, so cycle c of a point lands 35 ×
        /// c rows below cycle 0.
        /// </summary>
        private const int INTERVALSROWNUMBER = 35;
        /// <summary>
        /// Row of the first per-point statistics line; each further calibration point takes the
        /// next row.
        /// </summary>
        private const int FINALRESULTROWNUMBER = 24;
        /// <summary>
        /// The constants below are language resource keys, not sheet names;
        /// ConvertLanguageResourceToSheetName turns them into names, and all ten are also appended
        /// in AllSheetNames.
        /// </summary>
        private const string SHEETNAME_ADT_CERTIFICATE_CONTACT = "LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE_CONTACT";//终压带接点
        private const string SHEETNAME_ADT_CERTIFICATE_CONTACT_AFAL = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_CONTACT_AFAL";//终压带接点 as found as left
        private const string SHEETNAME_ADT_CERTIFICATE_TAPPED = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_TAPPED";//轻敲
        private const string SHEETNAME_ADT_CERTIFICATE_CONTACT_TAPPED = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_CONTACT_TAPPED";//终压带接点轻敲
        private const string SHEETNAME_ADT_CERTIFICATE_CONTACT_AFAL_TAPPED = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_CONTACT_AFAL_TAPPED";//终压带接点轻敲 as found as left
        private const string SHEETNAME_ADT_CERTIFICATE_TAPPED_BLANK = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_TAPPED_BLANK";//轻敲空白页
        private const string SHEETNAME_ADT_CERTIFICATE_AFAL_TAPPED = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_AFAL_TAPPED";//As found and as left 轻敲
        private const string SHEETNAME_ADT_CERTIFICATE_AFAL_TAPPED_BLANK = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_AFAL_TAPPED_BLANK";//As found and as left 轻敲空白
        private const string SHEETNAME_ADT_CERTIFICATE_TAPPED_DIFFREF = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_TAPPED_DIFFREF";//轻敲统一
        private const string SHEETNAME_ADT_CERTIFICATE_AFAL_TAPPED_DIFFREF = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_AFAL_TAPPED_DIFFREF";//轻敲统一

        #endregion Constants

        #region Override Functions

        /// <summary>
        /// Writes the gauge's static description into column 3 of the info sheet, with rows spaced
        /// two apart. The user field goes to column 17 and the cycle count to row 67.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> ret = new List<NPOIValue>();
            // The `as` cast yields null for records whose UUT info is not a pressure gauge; then
            // only the cycle count, if any, is written.
            PressureGaugeInfo uutInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            if (uutInfo != null)
            {
                ret.Add(new NPOIValue(InfoSheetName, 3, 3, uutInfo.SensorType))                  ;//传感器类型
                ret.Add(new NPOIValue(InfoSheetName, 5, 3, uutInfo.Range));                      //量程
                ret.Add(new NPOIValue(InfoSheetName, 7, 3, uutInfo.Range.Down.P));               //量程下限值
                ret.Add(new NPOIValue(InfoSheetName, 9, 3, uutInfo.Range.Up.P));                  //量程上限值
                ret.Add(new NPOIValue(InfoSheetName, 11, 3, uutInfo.Range.Unit));                //量程单位
                ret.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.Accuracy));                  //准确度
                ret.Add(new NPOIValue(InfoSheetName, 25, 3, uutInfo.Resolution));                //分辨力
                ret.Add(new NPOIValue(InfoSheetName, 27, 3, uutInfo.StopPin));                   //限位销钉
                // Scale multiplier values exist only on the dial subtype, so rows 29 to 35 stay
                // empty for other pressure gauge infos.
                if (uutInfo is DialPressureGaugeInfo)
                {
                    ret.Add(new NPOIValue(InfoSheetName, 29, 3, (uutInfo as DialPressureGaugeInfo).ScaleMultiplier));   //比例倍数
                    ret.Add(new NPOIValue(InfoSheetName, 31, 3, (uutInfo as DialPressureGaugeInfo).RangeDownNoMultiplier));   //比例倍数前量程下限
                    ret.Add(new NPOIValue(InfoSheetName, 33, 3, (uutInfo as DialPressureGaugeInfo).RangeUpNoMultiplier));   //比例倍数前量程上限
                    ret.Add(new NPOIValue(InfoSheetName, 35, 3, (uutInfo as DialPressureGaugeInfo).ResolutionNoMultiplier));   //比例分辨力
                }
                ret.Add(new NPOIValue(InfoSheetName, 3, 17, uutInfo.UserField));   //用户自用字段
            }
            // The cycle count is written only when test data and its profile exist; the same
            // Cycles value drives the row layout in GetData_TestDataInfo.
            if (TestData != null && TestData.Profile != null)
            {
                ret.Add(new NPOIValue(InfoSheetName, 67, 3, TestData.Profile.Cycles));                  //进行次数
            }

            return ret;
        }

        /// <summary>
        /// Returns an empty list, so this class adds no cells for the calibration result section.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var ret = new List<NPOIValue>();

            return ret;
        }

        /// <summary>
        /// Writes summary maxima and the electric contact point table for one test data set. The
        /// maxima go in rows 2 and 4, columns 1 to 7. Contact maxima go in columns 11 and 13. Per
        /// contact point rows start at row 3, columns 15 to 34. Input of any other test data type
        /// gives an empty list.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var ret = new List<NPOIValue>();
            var final = testDataBase as ISO17025_DialPressureGauge_TestData;
            if (final != null)
            {
                ret.Add(new NPOIValue(sheetName, 2, 1, final.MaxReadingErrorStr));                                           //最大示值误差
                ret.Add(new NPOIValue(sheetName, 4, 1, final.MaxReadingErrorPercentStr));                                    //最大示值误差百分比

                ret.Add(new NPOIValue(sheetName, 2, 3, final.MaxHysteresisErrorStr));                                        //最大滞后误差
                ret.Add(new NPOIValue(sheetName, 4, 3, final.MaxHysteresisErrorPercentStr));                                 //最大滞后误差百分比

                ret.Add(new NPOIValue(sheetName, 2, 5, final.MaxTappedChangesStr));                                          //最大轻敲位移
                ret.Add(new NPOIValue(sheetName, 4, 5, final.MaxTappedChangesPercentStr));                                   //最大轻敲位移百分比

                ret.Add(new NPOIValue(sheetName, 2, 7, final.TestResult));                                                   //检定示值误差结果

                // Contact cells are written only for electric contact gauges whose profile enables
                // the contact point test item; plain dial gauges get only the reading, hysteresis
                // and tapping summary.
                if (final.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
                {
                    if ((final.Profile as ElectricContactPressureGaugeCalibrationProfile).EnableElectricContactPointTestItem)
                    {
                        ret.Add(new NPOIValue(sheetName, 2, 11, final.MaxElectricContactSetPointDeviationStr));              //最大设定点偏差
                        ret.Add(new NPOIValue(sheetName, 4, 11, final.MaxElectricContactSetPointDeviationPercentStr));       //最大设定点偏差百分比
                        ret.Add(new NPOIValue(sheetName, 6, 11, final.TestItemOfElectricContactReadingError));       //设定点偏差检定结果

                        ret.Add(new NPOIValue(sheetName, 2, 13, final.MaxElectricContactDifferentialGapStr));                //最大切换差
                        ret.Add(new NPOIValue(sheetName, 4, 13, final.MaxElectricContactDifferentialGapPercentStr));         //最大切换差百分比
                        ret.Add(new NPOIValue(sheetName, 6, 13, final.TestItemOfElectricContactDifferentialGapError));       //切换差检定结果

                        // ii counts only the non-null contact points. A null entry is skipped
                        // without leaving a blank row, so the table stays packed from row 3.
                        int ii = 0;
                        if (final.ElectricContactPressureData != null && final.ElectricContactPressureData.Count > 0)
                        {
                            foreach (ElectricContactPressureGaugeSetPointData data in final.ElectricContactPressureData)
                            {
                                if (data == null)
                                {
                                    continue;
                                }
                                ret.Add(new NPOIValue(sheetName, 3 + ii, 15, data.CalibrationPoint.SequenceNumber));                        //序号
                                ret.Add(new NPOIValue(sheetName, 3 + ii, 16, data.CalibrationPoint.SetPoint));                              //设定值

                                ret.Add(new NPOIValue(sheetName, 3 + ii, 17, data.AscSwitchingValueStr));                                   //正行程接点值
                                ret.Add(new NPOIValue(sheetName, 3 + ii, 18, data.DescSwitchingValueStr));                                  //反行程接点值

                                // The tolerance comes from the test data as a whole, not from the
                                // point, so every row shows the same value with its unit stripped.
                                ret.Add(new NPOIValue(sheetName, 3 + ii, 19, ExportDataBase.ConvertToStringWithoutUnit(final.ToleranceOfElectricContactSetPointDeviationStr)));                     //允差

                                ret.Add(new NPOIValue(sheetName, 3 + ii, 20, data.DifferentialGapStr));                               //切换差

                                ret.Add(new NPOIValue(sheetName, 3 + ii, 21, data.AscSetPointDeviationStr));                                //正行程设定点偏差
                                ret.Add(new NPOIValue(sheetName, 3 + ii, 22, data.DescSetPointDeviationStr));                               //反行程设定点偏差

                                ret.Add(new NPOIValue(sheetName, 3 + ii, 23, ExportDataBase.ConvertToStringWithoutUnit(final.ToleranceOfElectricContactDifferentialGapStr)));

                                ret.Add(new NPOIValue(sheetName, 3 + ii, 24, data.SetPointDeviationStr));                               //设定点偏差

                                ret.Add(new NPOIValue(sheetName, 3 + ii, 25, data.CalibrationState));                                  //结论

                                // The four uncertainty cells are filled only when an expanded
                                // uncertainty exists. The first cell is the standard component,
                                // expanded divided by the coverage factor; for example, 0.02 with
                                // K = 2 gives 0.01.
                                if (data.SetPointUncertainty?.Uncertainty != null)
                                {
                                    ret.Add(new NPOIValue(sheetName, 3 + ii, 27, data.SetPointUncertainty.Uncertainty.Value / data.SetPointUncertainty.K));//不确定度分量
                                    ret.Add(new NPOIValue(sheetName, 3 + ii, 28, data.SetPointUncertainty.K));                //包含因子
                                    ret.Add(new NPOIValue(sheetName, 3 + ii, 29, data.SetPointUncertainty.Uncertainty.Value));//扩展不确定度
                                    ret.Add(new NPOIValue(sheetName, 3 + ii, 30, data.SetPointUncertainty.EUncertaintyString));//扩展不确定度_字符串
                                }
                                // Same split for the switching difference uncertainty, in columns
                                // 31 to 34, so either uncertainty group can be present without the
                                // other.
                                if (data.DifferentialGapUncertainty?.Uncertainty != null)
                                {
                                    ret.Add(new NPOIValue(sheetName, 3 + ii, 31, data.DifferentialGapUncertainty.Uncertainty.Value / data.DifferentialGapUncertainty.K));//不确定度分量
                                    ret.Add(new NPOIValue(sheetName, 3 + ii, 32, data.DifferentialGapUncertainty.K));                //包含因子
                                    ret.Add(new NPOIValue(sheetName, 3 + ii, 33, data.DifferentialGapUncertainty.Uncertainty.Value));//扩展不确定度
                                    ret.Add(new NPOIValue(sheetName, 3 + ii, 34, data.DifferentialGapUncertainty.EUncertaintyString));//扩展不确定度_字符串
                                }
                                ii++;
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Writes the raw readings of every point and cycle, then one statistics row per
        /// calibration point, into the given sheet. Input that is not
        /// ISO17025_DialPressureGauge_TestData yields an empty list.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var ret = new List<NPOIValue>();
            var final = testDataBase as ISO17025_DialPressureGauge_TestData;
            if (final != null)
            {
                #region 数据项

                if (final.PressureData != null && final.PressureData.Count > 0)
                {
                    // PressureData is expected in point-major order: all cycles of point 0, then
                    // all cycles of point 1, and so on. The row formula depends on that order.
                    for (int i = 0; i < final.PressureData.Count; i++)
                    {
                        RoundTripDialPressureGaugeSetPointData data = final.PressureData[i];
                        // Unlike the contact table, a null entry still uses up its index i, so its
                        // cell row stays empty rather than shifting later readings.
                        if (data == null)
                        {
                            continue;
                        }
                        // Point index is i / Cycles and cycle index is i % Cycles. With Cycles =
                        // 3: i = 0 gives 59, i = 1 gives 59 + 35 = 94, i = 2 gives 129, and i = 3
                        // (point 1, cycle 0) gives 60. Each cycle thus has its own block with one
                        // row per point.
                        int rowIndex = FIRSTLINE + i / final.Profile.Cycles + i % final.Profile.Cycles * INTERVALSROWNUMBER;
                        ret.Add(new NPOIValue(sheetName, rowIndex, 1, data.SequenceNumber));     //序号
                        ret.Add(new NPOIValue(sheetName, rowIndex, 2, data.CalibrationPoint.BindingSetPoint));                                                            //理论值
                        ret.Add(new NPOIValue(sheetName, rowIndex, 3, data.AscRefValueString));   //正行程标准器值
                        ret.Add(new NPOIValue(sheetName, rowIndex, 4, data.DescRefValueString));  //反行程标准器值
                        ret.Add(new NPOIValue(sheetName, rowIndex, 5, data.AscNotTappedValueString));   //正行程被检仪表指针值
                        ret.Add(new NPOIValue(sheetName, rowIndex, 6, data.DescNotTappedValueString));  //反行程被检仪表指针值
                        ret.Add(new NPOIValue(sheetName, rowIndex, 7, data.AscTappedValueString));//正行程被检仪表指针值--轻敲
                        ret.Add(new NPOIValue(sheetName, rowIndex, 8, data.DescTappedValueString));              //反行程被检仪表指针值--轻敲

                        ret.Add(new NPOIValue(sheetName, rowIndex, 9, data.ToleranceOfReadingString));           //示值允差
                        ret.Add(new NPOIValue(sheetName, rowIndex, 10, data.AscReadingErrorString));               //正行程示值误差
                        ret.Add(new NPOIValue(sheetName, rowIndex, 11, data.DescReadingErrorString));              //反行程示值误差
                        ret.Add(new NPOIValue(sheetName, rowIndex, 12, data.ReadingErrorString));                  //示值误差
                        ret.Add(new NPOIValue(sheetName, rowIndex, 13, data.ReadingErrorPercentString));           //示值误差百分比

                        ret.Add(new NPOIValue(sheetName, rowIndex, 14, data.ToleranceOfTappedChangesString));    //轻敲位移允差
                        ret.Add(new NPOIValue(sheetName, rowIndex, 15, data.AscTappedChangeValueString));          //正行程轻敲位移
                        ret.Add(new NPOIValue(sheetName, rowIndex, 16, data.DescTappedChangeValueString));         //反行程轻敲位移
                        ret.Add(new NPOIValue(sheetName, rowIndex, 17, data.TappedChangesString));                //轻敲位移
                        ret.Add(new NPOIValue(sheetName, rowIndex, 18, data.TappedChangesPercentString));         //轻敲位移百分比

                        ret.Add(new NPOIValue(sheetName, rowIndex, 19, data.ToleranceOfHysteresisErrorString));            //滞后误差允差
                        ret.Add(new NPOIValue(sheetName, rowIndex, 20, data.HysteresisErrorString));                //滞后误差
                        ret.Add(new NPOIValue(sheetName, rowIndex, 21, data.HysteresisErrorPercentString));         //滞后误差百分比
                        // Column 23 is left unwritten here; the conclusion goes to column 24,
                        // followed by the converse reference readings in 25 and 26.
                        ret.Add(new NPOIValue(sheetName, rowIndex, 22, data.TARString));                          //TAR

                        ret.Add(new NPOIValue(sheetName, rowIndex, 24, data.CalibrationState));                     //结论
                        ret.Add(new NPOIValue(sheetName, rowIndex, 25, data.AscNotTappedRefValueString));   //正行程统一准确标准器指针值
                        ret.Add(new NPOIValue(sheetName, rowIndex, 26, data.DescNotTappedRefValueString));  //反行程统一准确标准器指针值
                    }
                }

                #endregion 数据项

                #region 统计项

                // Statistics rows start at FINALRESULTROWNUMBER and advance once per non-null
                // result, so a null result does not leave a gap.
                if (final.PressureDataFinalResult != null && final.PressureDataFinalResult.Count > 0)
                {
                    int rowIndex = FINALRESULTROWNUMBER;
                    foreach (DialPressureGaugeSetPointFinalResult finalResult in final.PressureDataFinalResult)
                    {
                        if (finalResult == null)
                        {
                            continue;
                        }
                        ret.Add(new NPOIValue(sheetName, rowIndex, 1, finalResult.CalibrationPoint.SequenceNumber));   //序号
                        ret.Add(new NPOIValue(sheetName, rowIndex, 2, finalResult.CalibrationPoint.BindingSetPoint));                                                    //理论值
                        // Columns 7, 8, 10 and other even columns between 10 and 20 are skipped,
                        // so the maxima fall on every second column from 9 to 19.
                        ret.Add(new NPOIValue(sheetName, rowIndex, 3, finalResult.AscAcerageValueString));  //正行程被检仪表平均值
                        ret.Add(new NPOIValue(sheetName, rowIndex, 4, finalResult.DescAverageValueString));  //反行程被检仪表平均值
                        ret.Add(new NPOIValue(sheetName, rowIndex, 5, finalResult.AverageValueString));              //被检仪表平均值
                        ret.Add(new NPOIValue(sheetName, rowIndex, 6, finalResult.MaxDifferenceString));          //最大差值
                        ret.Add(new NPOIValue(sheetName, rowIndex, 9, finalResult.MaxReadingErrorString));        //最大示值误差
                        ret.Add(new NPOIValue(sheetName, rowIndex, 11, finalResult.MaxReadingErrorPercentString));  //最大示值误差百分比
                        ret.Add(new NPOIValue(sheetName, rowIndex, 13, finalResult.MaxHysteresisErrorString));       //最大滞后误差
                        ret.Add(new NPOIValue(sheetName, rowIndex, 15, finalResult.MaxHysteresisErrorPercentString));//最大滞后误差百分比
                        ret.Add(new NPOIValue(sheetName, rowIndex, 17, finalResult.MaxTappingErrorString));          //最大轻敲位移
                        ret.Add(new NPOIValue(sheetName, rowIndex, 19, finalResult.MaxTappedChangesPercentString));  //最大轻敲位移百分比

                        // As in the contact table, the uncertainty columns stay blank when no
                        // expanded uncertainty was computed. Column 21 holds the expanded value
                        // divided by K.
                        if (finalResult.Uncertainty?.Uncertainty != null)
                        {
                            ret.Add(new NPOIValue(sheetName, rowIndex, 21, finalResult.Uncertainty.Uncertainty.Value / finalResult.Uncertainty.K));//不确定度分量
                            ret.Add(new NPOIValue(sheetName, rowIndex, 22, finalResult.Uncertainty.K));                //包含因子
                            ret.Add(new NPOIValue(sheetName, rowIndex, 23, finalResult.Uncertainty.Uncertainty.Value));//扩展不确定度
                            ret.Add(new NPOIValue(sheetName, rowIndex, 24, finalResult.Uncertainty.EUncertaintyString));//扩展不确定度_字符串
                        }
                        rowIndex += 1;
                    }
                }

                #endregion 统计项
            }
            return ret;
        }

        /// <summary>
        /// Adds this class's ten template keys to whatever the base returns, so the full set of
        /// sheets this exporter can use is known to the caller.
        /// </summary>
        public override List<string> AllSheetNames
        {
            get
            {
                List<string> allSheetNames = base.AllSheetNames;
                allSheetNames.AddRange(new List<string>()
                {
                    SHEETNAME_ADT_CERTIFICATE_CONTACT       ,
                    SHEETNAME_ADT_CERTIFICATE_CONTACT_AFAL  ,
                    SHEETNAME_ADT_CERTIFICATE_TAPPED        ,
                    SHEETNAME_ADT_CERTIFICATE_CONTACT_TAPPED,
                    SHEETNAME_ADT_CERTIFICATE_CONTACT_AFAL_TAPPED         ,
                    SHEETNAME_ADT_CERTIFICATE_TAPPED_BLANK      ,
                    SHEETNAME_ADT_CERTIFICATE_AFAL_TAPPED      ,
                    SHEETNAME_ADT_CERTIFICATE_AFAL_TAPPED_BLANK      ,
                    SHEETNAME_ADT_CERTIFICATE_TAPPED_DIFFREF       ,
                    SHEETNAME_ADT_CERTIFICATE_AFAL_TAPPED_DIFFREF
                }       );
                return allSheetNames;
            }
        }

        /// <summary>
        /// Chooses a single certificate template sheet from the record. Records whose gauge type is
        /// neither dial nor electric contact dial, and a null info or record, fall through to the
        /// base implementation.
        /// </summary>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            if (info != null && info.Record != null)
            {
                var testData = info.Record.AsFoundData;
                var testDataAsLeft = info.Record.AsLeftData;
                // The tapping flag is read from the as-found profile. It falls back to the as-left
                // profile only when as-found data or its profile is missing, so as-found settings
                // win when both exist.
                var tapped = testData == null || testData.Profile == null ? (testDataAsLeft.Profile as PressureCalibrationProfile).IsTapping
                                                                            : (testData.Profile as PressureCalibrationProfile).IsTapping;
                // The converse calibration flag is resolved with the same as-found-first rule;
                // only the plain dial gauge branch uses it.
                var conversely = testData == null || testData.Profile == null ? (testDataAsLeft.Profile as PressureCalibrationProfile).IsConverselyCalibration
                                                : (testData.Profile as PressureCalibrationProfile).IsConverselyCalibration;

                if (info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE)
                {
                    // For a plain dial gauge, the tree is as-found-and-as-left versus single data,
                    // then tapping, then converse. For example, tapped and converse with both data
                    // sets selects the AFAL tapped DIFFREF sheet. With neither flag set and one
                    // data set, the generic certificate key is used.
                    if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                    {
                        if (tapped)
                        {
                            if (conversely)
                            {
                                return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE_AFAL_TAPPED_DIFFREF);
                            }
                            return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE_AFAL_TAPPED);
                        }
                        return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE_AFAL);
                    }
                    if (tapped)
                    {
                        if (conversely)
                        {
                            return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE_TAPPED_DIFFREF);
                        }
                        return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE_TAPPED);
                    }
                    return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE);
                }

                // Electric contact gauges ignore the converse flag. Only the as-found-and-as-left
                // choice and tapping decide among the four contact sheets.
                if (info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
                {
                    if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                    {
                        if (tapped)
                        {
                            return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE_CONTACT_AFAL_TAPPED);
                        }
                        return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE_CONTACT_AFAL);
                    }
                    if (tapped)
                    {
                        return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE_CONTACT_TAPPED);
                    }
                    return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE_CONTACT);
                }
            }
            return base.GetRemainingTemplateSheetNames(info);
        }

        /// <summary>
        /// Extends the base cover result entries with the reading error and hysteresis percentages
        /// for the as-found or as-left data chosen by isAsLeft.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            var ret = base.GetCoverResultInfo(isAsLeft);

            // GetTestData returns the data set matching isAsLeft. A non-matching type leaves only
            // the base entries.
            ISO17025_DialPressureGauge_TestData data = GetTestData(isAsLeft) as ISO17025_DialPressureGauge_TestData;
            if (data != null)
            {
                ret.AddRange(GetCoverParamResult(ExportDataBase.CoverResultItem.INDICATOR_ERROR, data.MaxReadingErrorPercentStr, isAsLeft));
                ret.AddRange(GetCoverParamResult(ExportDataBase.CoverResultItem.HYSTERESIS_ERROR, data.MaxHysteresisErrorPercentStr, isAsLeft));
            }
            // The contact set point deviation and switching difference percentages join the cover
            // only under the same gauge type and profile flag conditions that GetData_TestItemInfo
            // uses for the contact table.
            if (data != null
             && data.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE
             && (data.Profile as ElectricContactPressureGaugeCalibrationProfile).EnableElectricContactPointTestItem)
            {
                ret.AddRange(GetCoverParamResult(ExportDataBase.CoverResultItem.MAX_SETPOINT_ERROR, data.MaxElectricContactSetPointDeviationPercentStr, isAsLeft));
                ret.AddRange(GetCoverParamResult(ExportDataBase.CoverResultItem.MAX_SWITCH_DIFFERENCE, data.MaxElectricContactDifferentialGapPercentStr, isAsLeft));
            }

            return ret;
        }

        #endregion Override Functions
    }
}
