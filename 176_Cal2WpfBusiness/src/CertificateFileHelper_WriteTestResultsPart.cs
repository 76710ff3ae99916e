/*
 * Turns one calibration record into a list of cell assignments for a certificate spreadsheet
 * template. WriteTestResults picks a branch by the instrument type ID and casts the record to the
 * test-data class that branch expects. It fills any blank result messages from the matching
 * test-item values, then appends NPOIValue entries to profile.Data, all aimed at the "BaseInfo"
 * sheet. Fixed summary items mostly sit at second coordinate 20, and per-point tables are appended
 * one row per point from first coordinate 3 (2 in one branch). The method only appends to
 * profile.Data and writes back into the record; it never saves or clears anything itself.
 */
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Business
{
    public partial class CertificateFileHelper
    {
        /// <summary>
        /// 把检定结果数据写入证书表格配置文件
        /// </summary>
        private void WriteTestResults(TestDataBase data, int uutTypeID, CertificateExportProfile profile)
        {
            // Every NPOIValue in this method targets this single sheet, so all coordinates below
            // refer to the same grid. A template that moves these items to another sheet needs
            // this name changed for every branch together.
            var sheetName = "BaseInfo";
            //序号
            int i = 0;
            //合格不合格说明
            string passString = string.Empty;
            #region 把检定结果数据写入证书表格配置文件

            // With a null record the method adds nothing to profile.Data and returns normally. The
            // caller gets the profile back unchanged rather than an error.
            if (data != null)
            {
                // Each case reads its own test-data class and its own set of positions. An ID that
                // matches no case falls out of the switch with nothing added, so a new instrument
                // type produces an empty result area until a case is written for it. Some cases
                // share the same layout for the summary items; others reuse the same coordinates
                // for different items, so the template chosen for the certificate must match the
                // branch taken.
                switch (uutTypeID)
                {
                    //100105 表座式杠杆指示表类
                    case UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE:
                        // The "as" cast yields null when the record's runtime type does not match
                        // this branch. The check below then leaves the method before anything has
                        // been appended for this record.
                        var instrument_100105 = data as JJG52_2013_TestIemData;

                        // Returning here, rather than breaking, ends the whole method. It is
                        // reached only before the first Add in this branch, so a type mismatch
                        // never leaves a half-written set of cells behind.
                        if (instrument_100105 == null)
                        {
                            return;
                        }
                      
                        // Blank result messages are replaced with the string form of the matching
                        // test-item value before they are written. The assignment goes into the
                        // caller's record, so the filled text persists on the object after this
                        // method returns. A non-empty message, for example a hand-written remark,
                        // is kept and written as is.
                        if (string.IsNullOrEmpty(instrument_100105.ReadingErrorResultMessage))
                        {
                            instrument_100105.ReadingErrorResultMessage = instrument_100105.TestItemOfReadingError.ToString();
                        }
                        //回程误差说明
                        if (string.IsNullOrEmpty(instrument_100105.HysteresisErrorResultMessage))
                        {
                            instrument_100105.HysteresisErrorResultMessage = instrument_100105.TestItemOfHysteresisError.ToString();
                        }
                        //轻敲位移说明
                        if (string.IsNullOrEmpty(instrument_100105.TappedChangesResultMessage))
                        {
                            instrument_100105.TappedChangesResultMessage = instrument_100105.TestItemOfTappedChanges.ToString();
                        }
                        //电接触示值误差说明
                        if (string.IsNullOrEmpty(instrument_100105.ElectricContactReadingErrorResultMessage))
                        {
                            instrument_100105.ElectricContactReadingErrorResultMessage = instrument_100105.TestItemOfElectricContactReadingError.ToString();
                        }

                        //外观检查
                        profile.Data.Add(new NPOIValue(sheetName, 7, 20, instrument_100105.TestItemOfAppearanceCheck));
                        //示值平稳性
                        profile.Data.Add(new NPOIValue(sheetName, 9, 20, instrument_100105.TestItemOfIndicatorSmothness));
                        //按零位标志设定偏差
                        profile.Data.Add(new NPOIValue(sheetName, 11, 20, instrument_100105.TestItemOfIsPassZeroError));
                        //按零位标志设定偏差说明
                        profile.Data.Add(new NPOIValue(sheetName, 12, 20, instrument_100105.TestItemOfIsPassZeroErrorWithCode.Note));
                        //示值误差
                        profile.Data.Add(new NPOIValue(sheetName, 13, 20, instrument_100105.ReadingErrorResultMessage));
                        //回程误差
                        profile.Data.Add(new NPOIValue(sheetName, 15, 20, instrument_100105.HysteresisErrorResultMessage));
                        //轻敲位移度
                        profile.Data.Add(new NPOIValue(sheetName, 17, 20, instrument_100105.TappedChangesResultMessage));
                        //其他检查项目
                        profile.Data.Add(new NPOIValue(sheetName, 19, 20, instrument_100105.TestItemOfOtherCheck));
                        //电接触示值误差
                        profile.Data.Add(new NPOIValue(sheetName, 21, 20, instrument_100105.ElectricContactReadingErrorResultMessage));
                        //绝缘电阻
                        profile.Data.Add(new NPOIValue(sheetName, 23, 20, instrument_100105.TestItemOfInsulationResistance));
                        //绝缘强度
                        profile.Data.Add(new NPOIValue(sheetName, 25, 20, instrument_100105.TestItemOfInsulationStrength));
                        //检定结果
                        profile.Data.Add(new NPOIValue(sheetName, 28, 20, instrument_100105.TestResult));
                        // The shared row counter is reset at the start of every table, because
                        // each branch's point table begins again at first coordinate 3.
                        i = 0;
                        // The table is written only when PressureData holds at least one entry. A
                        // null or empty list leaves the table area with no entries while the
                        // summary items above are still added.
                        if (instrument_100105.PressureData != null &&
                            instrument_100105.PressureData.Count > 0)
                        {
                            // Each pressure point takes one row, with its six values at second
                            // coordinates 27 through 32. For example, the third point in the list
                            // has i = 2 and lands on first coordinate 5. Rows follow list order,
                            // so the certificate shows points in whatever order PressureData holds
                            // them.
                            foreach (var item in instrument_100105.PressureData)
                            {
                                //校准点序号
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 27, item.CalibrationPoint.SequenceNumber));

                                //校准点设定压力值
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 28, item.CalibrationPoint.SetPoint));

                                //显示仪升程
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 29, item.AscRefValueString));

                                //显示仪降程
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 30, item.DescRefValueString));

                                //轻敲位移升程
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 31, item.AscTappedValueString));

                                //轻敲位移降程
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 32, item.DescTappedValueString));

                                // Incrementing after all six Adds keeps every value of one point
                                // on the same row.
                                i++;
                            }
                        }
                        // The break stops control from reaching the next case. The method then
                        // exits through the end of the if block.
                        break;
                    //100100百分表
                    case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE:
                        // Reads the same test-data class as the previous case. This branch writes
                        // a smaller summary set, with no electric-contact, insulation-resistance
                        // or insulation-strength items. The row at second coordinate 20 and first
                        // coordinate 21 is left without an entry here.
                        var instrument_100100 = data as JJG52_2013_TestIemData;

                        if (instrument_100100 == null)
                        {
                            return;
                        }
                        
                        // Same fill-in rule as the previous branch: only reading, hysteresis and
                        // tapping messages are filled, and only when blank. The filled text is
                        // stored back on the record.
                        if (string.IsNullOrEmpty(instrument_100100.ReadingErrorResultMessage))
                        {
                            instrument_100100.ReadingErrorResultMessage = instrument_100100.TestItemOfReadingError.ToString();
                        }
                        //回程误差说明
                        if (string.IsNullOrEmpty(instrument_100100.HysteresisErrorResultMessage))
                        {
                            instrument_100100.HysteresisErrorResultMessage = instrument_100100.TestItemOfHysteresisError.ToString();
                        }
                        //轻敲位移说明
                        if (string.IsNullOrEmpty(instrument_100100.TappedChangesResultMessage))
                        {
                            instrument_100100.TappedChangesResultMessage = instrument_100100.TestItemOfTappedChanges.ToString();
                        }
                        
                        //外观检查
                        profile.Data.Add(new NPOIValue(sheetName, 7, 20, instrument_100100.TestItemOfAppearanceCheck));
                        //示值平稳性
                        profile.Data.Add(new NPOIValue(sheetName, 9, 20, instrument_100100.TestItemOfIndicatorSmothness));
                        //按零位标志设定偏差
                        profile.Data.Add(new NPOIValue(sheetName, 11, 20, instrument_100100.TestItemOfIsPassZeroError));
                        //按零位标志设定偏差说明
                        profile.Data.Add(new NPOIValue(sheetName, 12, 20, instrument_100100.TestItemOfIsPassZeroErrorWithCode.Note));
                        //示值误差
                        profile.Data.Add(new NPOIValue(sheetName, 13, 20, instrument_100100.ReadingErrorResultMessage));
                        //回程误差
                        profile.Data.Add(new NPOIValue(sheetName, 15, 20, instrument_100100.HysteresisErrorResultMessage));
                        //轻敲位移度
                        profile.Data.Add(new NPOIValue(sheetName, 17, 20, instrument_100100.TappedChangesResultMessage));
                        //其他检查项目
                        profile.Data.Add(new NPOIValue(sheetName, 19, 20, instrument_100100.TestItemOfOtherCheck));

                        //检定结果
                        profile.Data.Add(new NPOIValue(sheetName, 28, 20, instrument_100100.TestResult));
                        // Starts the per-point table at first coordinate 3 again. In this branch i
                        // counts only written rows, not list entries, because of the filter below.
                        i = 0;
                        if (instrument_100100.PressureData != null &&
                            instrument_100100.PressureData.Count > 0)
                        {
                            foreach (var item in instrument_100100.PressureData)
                            {
                                // Only entries with CycleIndex 0 are written, and i advances only
                                // for them, so the rows stay contiguous. For example, entries with
                                // cycle indices 0, 1, 0 produce rows at first coordinates 3 and 4;
                                // the middle entry is skipped without leaving a gap. If no entry
                                // has CycleIndex 0, no table rows are added even though the list
                                // is non-empty.
                                if (item.CycleIndex == 0)
                                {
                                    //校准点序号
                                    profile.Data.Add(new NPOIValue(sheetName, 3 + i, 27, item.CalibrationPoint.SequenceNumber));

                                    //校准点设定压力值
                                    profile.Data.Add(new NPOIValue(sheetName, 3 + i, 28, item.CalibrationPoint.SetPoint));

                                    //显示仪升程
                                    profile.Data.Add(new NPOIValue(sheetName, 3 + i, 29, item.AscRefValueString));

                                    //显示仪降程
                                    profile.Data.Add(new NPOIValue(sheetName, 3 + i, 30, item.DescRefValueString));

                                    //轻敲位移升程
                                    profile.Data.Add(new NPOIValue(sheetName, 3 + i, 31, item.AscTappedValueString));

                                    //轻敲位移降程
                                    profile.Data.Add(new NPOIValue(sheetName, 3 + i, 32, item.DescTappedValueString));

                                    // This increment sits inside the CycleIndex filter. Moving it
                                    // outside would leave blank rows wherever a skipped cycle
                                    // appeared.
                                    i++;
                                }
                            }
                        }
                        break;
                    //100200 活塞式压力计
                    case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE:
                        // Uses a different test-data class from the two branches above. The
                        // summary layout differs too: insulation resistance, zero shift, stability
                        // and static-pressure zero take the positions that indicator items use
                        // elsewhere.
                        var instrument_100200 = data as JJG875_2005_TestData;

                        if (instrument_100200 == null)
                        {
                            return;
                        }
                        
                        // Only reading and hysteresis messages are filled here, because this
                        // record's summary block has no tapping item. As before, the filled text
                        // is written into the caller's record.
                        if (string.IsNullOrEmpty(instrument_100200.ReadingErrorResultMessage))
                        {
                            instrument_100200.ReadingErrorResultMessage = instrument_100200.TestItemOfReadingError.ToString();
                        }
                        //回程误差说明
                        if (string.IsNullOrEmpty(instrument_100200.HysteresisErrorResultMessage))
                        {
                            instrument_100200.HysteresisErrorResultMessage = instrument_100200.TestItemOfHysteresisError.ToString();
                        }
                        
                        //外观检查
                        profile.Data.Add(new NPOIValue(sheetName, 7, 20, instrument_100200.TestItemOfAppearanceCheck));
                        //绝缘电阻
                        profile.Data.Add(new NPOIValue(sheetName, 9, 20, instrument_100200.TestItemOfInsulationResistance));
                        //零点偏移
                        profile.Data.Add(new NPOIValue(sheetName, 11, 20, instrument_100200.TestItemOfZeroShift));
                        //稳定性考核
                        profile.Data.Add(new NPOIValue(sheetName, 13, 20, instrument_100200.TestItemOfStability));
                        //稳定性考核说明
                        profile.Data.Add(new NPOIValue(sheetName, 14, 20, instrument_100200.StabilityNote));
                        //静压引起的零位误差
                        profile.Data.Add(new NPOIValue(sheetName, 15, 20, instrument_100200.TestItemOfStaticPressureZero));
                        //示值误差
                        profile.Data.Add(new NPOIValue(sheetName, 17, 20, instrument_100200.ReadingErrorResultMessage));
                        //回程误差
                        profile.Data.Add(new NPOIValue(sheetName, 19, 20, instrument_100200.HysteresisErrorResultMessage));
                        //检定结果
                        profile.Data.Add(new NPOIValue(sheetName, 28, 20, instrument_100200.TestResult));
                        // Resets the row counter for this branch's seven-column table.
                        i = 0;
                        // The guard looks at PressureData being present and non-empty. The rows
                        // themselves come from PressureDataFinalResult in the loop below.
                        if (instrument_100200.PressureData != null &&
                            instrument_100200.PressureData.Count > 0)
                        {
                            // One row per final-result entry, with values at second coordinates 27
                            // through 33. That is one column more than the raw-point tables,
                            // because a stability-error column follows hysteresis. For example, a
                            // list of four results fills first coordinates 3 to 6.
                            foreach (var item in instrument_100200.PressureDataFinalResult)
                            {
                                //校准点序号
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 27, item.CalibrationPoint.SequenceNumber));

                                //校准点设定压力值
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 28, item.CalibrationPoint.SetPoint));

                                //升程示值平均值
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 29, item.AscAverageValueString));

                                //降程示值平均值
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 30, item.DescAverageValueString));

                                //示值误差
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 31, item.MaxReadingErrorString));

                                //回程误差 
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 32, item.MaxHysteresisErrorString));

                                //稳定性误差
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 33, item.MaxStabilityErrorString));
                                // Advancing once per result keeps the averages and the three
                                // maximum errors for one calibration point on the same row.
                                i++;
                            }
                        }
                        break;
                    //100110  检定证书1页
                    case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE:
                        // This branch has two extras. It writes the permitted dial reading error
                        // at (19, 20), and it conditionally writes a non-linear result at (21,
                        // 20), depending on the instrument's sub-type list.
                        var instrument_100110 = data as JJG49_2013_TestData;

                        if (instrument_100110 == null)
                        {
                            return;
                        }
                        
                        // Fills reading, hysteresis and tapping messages when blank, in the same
                        // way as the dial-gauge branches. The values are written back onto the
                        // record.
                        if (string.IsNullOrEmpty(instrument_100110.ReadingErrorResultMessage))
                        {
                            instrument_100110.ReadingErrorResultMessage = instrument_100110.TestItemOfReadingError.ToString();
                        }
                        //回程误差说明
                        if (string.IsNullOrEmpty(instrument_100110.HysteresisErrorResultMessage))
                        {
                            instrument_100110.HysteresisErrorResultMessage = instrument_100110.TestItemOfHysteresisError.ToString();
                        }
                        //轻敲位移说明
                        if (string.IsNullOrEmpty(instrument_100110.TappedChangesResultMessage))
                        {
                            instrument_100110.TappedChangesResultMessage = instrument_100110.TestItemOfTappedChanges.ToString();
                        }
                        
                        //外观检查
                        profile.Data.Add(new NPOIValue(sheetName, 7, 20, instrument_100110.TestItemOfAppearanceCheck));
                        //示值平稳性
                        profile.Data.Add(new NPOIValue(sheetName, 9, 20, instrument_100110.TestItemOfIndicatorSmothness));
                        //按零位标志设定偏差
                        profile.Data.Add(new NPOIValue(sheetName, 11, 20, instrument_100110.TestItemOfIsPassZeroError));
                        //按零位标志设定偏差说明
                        profile.Data.Add(new NPOIValue(sheetName, 12, 20, instrument_100110.ZeroErrorUnPassNote));
                        //示值误差
                        profile.Data.Add(new NPOIValue(sheetName, 13, 20, instrument_100110.ReadingErrorResultMessage));
                        //回程误差
                        profile.Data.Add(new NPOIValue(sheetName, 15, 20, instrument_100110.HysteresisErrorResultMessage));
                        //轻敲位移度
                        profile.Data.Add(new NPOIValue(sheetName, 17, 20, instrument_100110.TappedChangesResultMessage));
                        //检定结果
                        profile.Data.Add(new NPOIValue(sheetName, 28, 20, instrument_100110.TestResult));
                        //表盘允许示值误差(显示仪)
                        profile.Data.Add(new NPOIValue(sheetName, 19, 20, instrument_100110.ToleranceOfReadingStr));

                        //倾覆误差（仅当下属有10011002倾覆误差为非线性误差时）
                        if (instrument_100110.UUTInfo.UUTType.SubUUTTypeList != null &&
                            instrument_100110.UUTInfo.UUTType.SubUUTTypeList.Count > 0 &&
                            instrument_100110.UUTInfo.UUTType.SubUUTTypeList[0].UUTTypeID == 10011002)
                        {
                            // Reached only when the sub-type list exists, has at least one entry,
                            // and its first entry's UUTTypeID equals 10011002. Only the first
                            // sub-type is checked; a matching ID later in the list does not
                            // trigger this write. When the condition fails, position (21, 20) gets
                            // no entry.
                            profile.Data.Add(new NPOIValue(sheetName, 21, 20, instrument_100110.NonLinearResultMessage));
                        }

                        // Resets the counter before the ten-column point table of this branch.
                        i = 0;
                        // Two guards apply. PressureData must have entries, and
                        // PressureDataFinalResult must be non-null, before any row is written.
                        // Either failing leaves the table area without entries.
                        if (instrument_100110.PressureData != null &&
                        instrument_100110.PressureData.Count > 0)
                        {
                            // This null check on the final-result list is separate from the
                            // PressureData check above it. Raw data that is present but has no
                            // computed final results still writes no rows.
                            if (instrument_100110.PressureDataFinalResult != null)
                            {
                                // Each final result fills second coordinates 27 through 36 on one
                                // row: sequence, set point, ascending and descending averages, the
                                // combined average note, the maximum difference, and four maximum
                                // errors. Unlike the summary item above, the non-linear column at
                                // 36 is written for every row regardless of sub-type.
                                foreach (var item in instrument_100110.PressureDataFinalResult)
                                {
                                    //校准点序号
                                    profile.Data.Add(new NPOIValue(sheetName, 3 + i, 27, item.CalibrationPoint.SequenceNumber));
                                    //校准点设定压力值
                                    profile.Data.Add(new NPOIValue(sheetName, 3 + i, 28, item.CalibrationPoint.SetPoint));
                                    //升程示差合格否
                                    profile.Data.Add(new NPOIValue(sheetName, 3 + i, 29, item.AscAcerageValueString));
                                    //降程示差合格否
                                    profile.Data.Add(new NPOIValue(sheetName, 3 + i, 30, item.DescAverageValueString));
                                    //示差合格否(合格说明）
                                    profile.Data.Add(new NPOIValue(sheetName, 3 + i, 31, item.AverageValueString));
                                    //回程误差（差值）
                                    profile.Data.Add(new NPOIValue(sheetName, 3 + i, 32, item.MaxDifferenceString));
                                    //示值误差
                                    profile.Data.Add(new NPOIValue(sheetName, 3 + i, 33, item.MaxReadingErrorString));
                                    //回程误差（误差值）
                                    profile.Data.Add(new NPOIValue(sheetName, 3 + i, 34, item.MaxHysteresisErrorString));
                                    //轻敲位移误差
                                    profile.Data.Add(new NPOIValue(sheetName, 3 + i, 35, item.MaxTappingErrorString));

									//倾覆误差
									profile.Data.Add(new NPOIValue(sheetName, 3 + i , 36, item.MaxNonLinearString));
									// Single increment per result, so a list of five results
									// occupies first coordinates 3 through 7.
									i++;
									
                              }
                            }
                        }

                        break;
                    //100300 压力传送器
                    case UUTTypeConstant.P_TRANSMITTER:
                        // This record type carries paired entries for reading error, hysteresis
                        // error and static-pressure zero. The result message or test-item value
                        // sits at one position, with the tolerance and the maximum observed value
                        // on the next two rows below it.
                        var instrument_100300 = data as JJG882_2004_TestData;

                        if (instrument_100300 == null)
                        {
                            return;
                        }
                        
                        // Only the two messages that are written below as result text get the
                        // blank-fill treatment. The tolerance and maximum strings are written
                        // exactly as the record holds them.
                        if (string.IsNullOrEmpty(instrument_100300.ReadingErrorResultMessage))
                        {
                            instrument_100300.ReadingErrorResultMessage = instrument_100300.TestItemOfReadingError.ToString();
                        }
                        //回程误差说明
                        if (string.IsNullOrEmpty(instrument_100300.HysteresisErrorResultMessage))
                        {
                            instrument_100300.HysteresisErrorResultMessage = instrument_100300.TestItemOfHysteresisError.ToString();
                        }
                        
                        //外观检查
                        profile.Data.Add(new NPOIValue(sheetName, 7, 20, instrument_100300.TestItemOfAppearanceCheck));
                        //密封性
                        profile.Data.Add(new NPOIValue(sheetName, 9, 20, instrument_100300.TestItemOfTightness));
                        //绝缘电阻
                        profile.Data.Add(new NPOIValue(sheetName, 11, 20, instrument_100300.TestItemOfInsulationResistance));
                        //绝缘电阻观察值
                        profile.Data.Add(new NPOIValue(sheetName, 12, 20, instrument_100300.InsulationResistanceValue));
                        //绝缘强度
                        profile.Data.Add(new NPOIValue(sheetName, 13, 20, instrument_100300.TestItemOfInsulationStrength));
                        //示值误差
                        profile.Data.Add(new NPOIValue(sheetName, 15, 20, instrument_100300.ReadingErrorResultMessage));
                        //示值误差允许值标准
                        profile.Data.Add(new NPOIValue(sheetName, 16, 20, instrument_100300.ToleranceOfReadingStr));
                        //示值误差最大值
                        profile.Data.Add(new NPOIValue(sheetName, 17, 20, instrument_100300.MaxReadingErrorStr));
                        //回程误差
                        profile.Data.Add(new NPOIValue(sheetName, 19, 20, instrument_100300.HysteresisErrorResultMessage));
                        //回程误差允许值标准
                        profile.Data.Add(new NPOIValue(sheetName, 20, 20, instrument_100300.ToleranceOfHysteresisErrorStr));
                        //回程误差最大值
                        profile.Data.Add(new NPOIValue(sheetName, 21, 20, instrument_100300.MaxHysteresisErrorStr));
                        //静压零位向
                        profile.Data.Add(new NPOIValue(sheetName, 23, 20, instrument_100300.TestItemOfStaticPressure));
                        //静压零位向允许值标准
                        profile.Data.Add(new NPOIValue(sheetName, 24, 20, instrument_100300.ToleranceOfStaticPressureZeroStr));
                        //静压零位向最大值
                        profile.Data.Add(new NPOIValue(sheetName, 25, 20, instrument_100300.MaxStaticPressureErrorStr));

                        //检定结果
                        profile.Data.Add(new NPOIValue(sheetName, 28, 20, instrument_100300.TestResult));
                        
                        // The output signal unit lives on a more specific device-info type. The
                        // cast yields null for any other UUTInfo class, and for a null UUTInfo.
                        var ptin_100300 = instrument_100300.UUTInfo as PressureTransmitterInfo;
                        // When UUTInfo is not a PressureTransmitterInfo, position (26, 20) simply
                        // gets no entry. The rest of this branch's cells have already been added
                        // by then.
                        if (ptin_100300 != null)
                        {
                            //信号  
                            profile.Data.Add(new NPOIValue(sheetName, 26, 20, ptin_100300.OutputSignal.Unit));
                        }
                        break;
                    //100400 压力定值器
                    case UUTTypeConstant.P_SWITCHES:
                        // This branch has no per-point loop. Instead it writes two fixed blocks of
                        // detail values: one at second coordinate 27 (control range and set-point
                        // error) and one at 29 (repeatability, differential gap and insulation
                        // readings).
                        var instrument_100400 = data as Cal2.DomainModel.Calibration.TestData.JJG544_2011_TestData;

                        if (instrument_100400 == null)
                        {
                            return;
                        }
                      
                        // Fills the three messages that appear in the summary block: set-point,
                        // repeatability and differential gap. Each is filled only when blank, and
                        // the filled text is stored on the record.
                        if (string.IsNullOrEmpty(instrument_100400.SetPointErrorResultMessage))
                        {
                            instrument_100400.SetPointErrorResultMessage = instrument_100400.TestItemOfSetPointDeviation.ToString();
                        }
                        //重复性误差说明
                        if (string.IsNullOrEmpty(instrument_100400.RepeatabilityErrorResultMessage))
                        {
                            instrument_100400.RepeatabilityErrorResultMessage = instrument_100400.TestItemOfRepeatabilityError.ToString();
                        }
                        //差动解差说明
                        if (string.IsNullOrEmpty(instrument_100400.DifferentialGapResultMessage))
                        {
                            instrument_100400.DifferentialGapResultMessage = instrument_100400.TestItemOfDifferentialGap.ToString();
                        }
                        
                        //外观检查
                        profile.Data.Add(new NPOIValue(sheetName, 7, 20, instrument_100400.TestItemOfAppearanceCheck));
                        //调压范围
                        profile.Data.Add(new NPOIValue(sheetName, 9, 20, instrument_100400.TestItemOfPressureControlRange));
                        //设定点偏差（因为定值误差现在也是这里）
                        profile.Data.Add(new NPOIValue(sheetName, 11, 20, instrument_100400.SetPointErrorResultMessage));
                        //重复性误差
                        profile.Data.Add(new NPOIValue(sheetName, 13, 20, instrument_100400.RepeatabilityErrorResultMessage));
                        //差动解差
                        profile.Data.Add(new NPOIValue(sheetName, 15, 20, instrument_100400.DifferentialGapResultMessage));
                        //绝缘电阻
                        profile.Data.Add(new NPOIValue(sheetName, 17, 20, instrument_100400.TestItemOfInsulationResistance));
                        //绝缘强度
                        profile.Data.Add(new NPOIValue(sheetName, 19, 20, instrument_100400.TestItemOfInsulationStrength));

                        //检定结果
                        profile.Data.Add(new NPOIValue(sheetName, 28, 20, instrument_100400.TestResult));

                        //调压范围(下限）测试值
                        profile.Data.Add(new NPOIValue(sheetName, 1, 27, instrument_100400.PressureControlRangeLowerStr));
                        //调压范围（上限）测试值
                        profile.Data.Add(new NPOIValue(sheetName, 2, 27, instrument_100400.PressureControlRangeUpperStr));
                        //调压范围(下限）允许值范围
                        profile.Data.Add(new NPOIValue(sheetName, 3, 27, instrument_100400.ToleranceOfPressureControlRangeLowerStr));
                        //调压范围（上限）允许值范围
                        profile.Data.Add(new NPOIValue(sheetName, 4, 27, instrument_100400.ToleranceOfPressureControlRangeUpperStr));
                        //定值误差最大值
                        profile.Data.Add(new NPOIValue(sheetName, 6, 27, instrument_100400.MaxErrorOfSetPointStr));
                        //定值误差允许值
                        profile.Data.Add(new NPOIValue(sheetName, 7, 27, instrument_100400.ToleranceOfSetPointStr));

                        //重复性误差最大值
                        profile.Data.Add(new NPOIValue(sheetName, 1, 29, instrument_100400.MaxErrorOfRepeatabilityStr));
                        //重复性误差允许值
                        profile.Data.Add(new NPOIValue(sheetName, 2, 29, instrument_100400.ToleranceOfRepeatabilityStr));
                        //差动解差（最小误差）
                        profile.Data.Add(new NPOIValue(sheetName, 4, 29, instrument_100400.MaxErrorOfMinDifferentialGapStr));
                        //差动解差（最大误差）
                        profile.Data.Add(new NPOIValue(sheetName, 5, 29, instrument_100400.MaxErrorOfMaxDifferentialGapStr));
                        //差动解差最小允许值
                        profile.Data.Add(new NPOIValue(sheetName, 6, 29, instrument_100400.ToleranceOfMinDifferentialGapStr));
                        //差动解差最大允许值
                        profile.Data.Add(new NPOIValue(sheetName, 7, 29, instrument_100400.ToleranceOfMaxDifferentialGapStr));

                        //绝缘电阻最小值
                        profile.Data.Add(new NPOIValue(sheetName, 9, 29, instrument_100400.InsulationResistanceFirstValue));
                        //绝缘电阻观察值
                        profile.Data.Add(new NPOIValue(sheetName, 10, 29, instrument_100400.InsulationResistanceSecondValue));
                        //绝缘电阻变化量
                        profile.Data.Add(new NPOIValue(sheetName, 11, 29, instrument_100400.InsulationResistanceThirdValue));

                        // Exits the switch; none of the detail blocks of this branch use the row
                        // counter.
                        break;
                    //100600 压力控制器
                    case UUTTypeConstant.P_SENSOR:
                        // This branch also has no point table. Its summary column runs further
                        // down than the others, and the overall result goes to (31, 20) instead of
                        // the (28, 20) used by most branches.
                        var instrument_100600 = data as Cal2.DomainModel.Calibration.TestData.JJG860_2015_TestData;

                        if (instrument_100600 == null)
                        {
                            return;
                        }
                    
                        // The zero-shift, static-pressure-zero and b strings are the values
                        // written as results. Each is filled from its test item when blank and
                        // stored back on the record before being added.
                        if (string.IsNullOrEmpty(instrument_100600.MaxZeroShiftValueErrorStr))
                        {
                            instrument_100600.MaxZeroShiftValueErrorStr = instrument_100600.TestItemOfZeroShift.ToString();
                        }
                        //静压零位误差
                        if (string.IsNullOrEmpty(instrument_100600.MaxStaticPressureZeroErrorStr))
                        {
                            instrument_100600.MaxStaticPressureZeroErrorStr = instrument_100600.TestItemOfStaticPressureInfluence.ToString();
                        }
                        //非线性度
                        if (string.IsNullOrEmpty(instrument_100600.b))
                        {
                            // The blank-fill writes the test item's string form into the member
                            // named b. The Add at (15, 20) below then reads that same member.
                            instrument_100600.b = instrument_100600.TestItemOfLinearityError.ToString();
                        }

                        //外观检查
                        profile.Data.Add(new NPOIValue(sheetName, 7, 20, instrument_100600.TestItemOfAppearanceCheck));
                        //密封性
                        profile.Data.Add(new NPOIValue(sheetName, 9, 20, instrument_100600.TestItemOfLeakproofness));
                        //绝缘电阻
                        profile.Data.Add(new NPOIValue(sheetName, 11, 20, instrument_100600.TestItemOfInsulationResistance));
                        //零点偏移
                        profile.Data.Add(new NPOIValue(sheetName, 13, 20, instrument_100600.MaxZeroShiftValueErrorStr));
                        //非线性度
                        profile.Data.Add(new NPOIValue(sheetName, 15, 20, instrument_100600.b));
                        //当sb=0注入示值误差百分值
                        profile.Data.Add(new NPOIValue(sheetName, 17, 20, instrument_100600.SbPercentResultString));
                        //重复性百分值
                        profile.Data.Add(new NPOIValue(sheetName, 19, 20, instrument_100600.RepeatabilityErrorPercentString));
                        //回程误差百分值
                        profile.Data.Add(new NPOIValue(sheetName, 21, 20, instrument_100600.HysteresisErrorPercentString));
                        //独立线性误差百分值
                        profile.Data.Add(new NPOIValue(sheetName, 23, 20, instrument_100600.LinearityErrorPercentString));
                        //合成误差百分值
                        profile.Data.Add(new NPOIValue(sheetName, 25, 20, instrument_100600.BaseErrorPercentString));
                        //静压零位误差
                        profile.Data.Add(new NPOIValue(sheetName, 27, 20, instrument_100600.MaxStaticPressureZeroErrorStr));
                        //线性方程
                        profile.Data.Add(new NPOIValue(sheetName, 29, 20, instrument_100600.LinearEquation));

                        //检定结果
                        profile.Data.Add(new NPOIValue(sheetName, 31, 20, instrument_100600.TestResult));
                        // Leaves the switch after the linear equation and the overall result are
                        // queued.
                        break;
                    //100700 数字压力计
                    case UUTTypeConstant.P_CONTROLLER:
                        // Uses a summary layout of its own, with the overall result at (29, 20).
                        // Its small table sits at second coordinates 23 and 24 and starts at first
                        // coordinate 2, not 3.
                        var instrument_100700 = data as Cal2.DomainModel.Calibration.TestData.JJG1107_2015_TestData;

                        if (instrument_100700 == null)
                        {
                            return;
                        }
                    
                        // Six maximum or result strings are checked here. Each blank one receives
                        // its test item's string form and keeps it on the record. The
                        // reading-error maximum and the stability string below are written without
                        // this fallback.
                        if (string.IsNullOrEmpty(instrument_100700.MaxZeroShiftValueErrorStr))
                        {
                            instrument_100700.MaxZeroShiftValueErrorStr = instrument_100700.TestItemOfZeroShift.ToString();
                        }
                        //回程误差
                        if (string.IsNullOrEmpty(instrument_100700.MaxHysteresisErrorStr))
                        {
                            instrument_100700.MaxHysteresisErrorStr = instrument_100700.TestItemOfHysteresisError.ToString();
                        }
                        //超调量
                        if (string.IsNullOrEmpty(instrument_100700.MaxOverUnderShootPercentString))
                        {
                            instrument_100700.MaxOverUnderShootPercentString = instrument_100700.TestItemOfOverUnderShoot.ToString();
                        }
                        //控制稳定度
                        if (string.IsNullOrEmpty(instrument_100700.MaxControlStabilityString))
                        {
                            instrument_100700.MaxControlStabilityString = instrument_100700.TestItemOfControlStability.ToString();
                        }
                        //稳定持续时间
                        if (string.IsNullOrEmpty(instrument_100700.StableDurationTimeResultString))
                        {
                            instrument_100700.StableDurationTimeResultString = instrument_100700.TestItemOfStableDurationTime.ToString();
                        }
                        //控制响应时间
                        if (string.IsNullOrEmpty(instrument_100700.MaxControlResponseTimeString))
                        {
                            instrument_100700.MaxControlResponseTimeString = instrument_100700.TestItemOfControlResponseTime.ToString();
                        }

                        //外观检查
                        profile.Data.Add(new NPOIValue(sheetName, 7, 20, instrument_100700.TestItemOfAppearanceCheck));
                        //零点偏移
                        profile.Data.Add(new NPOIValue(sheetName, 9, 20, instrument_100700.MaxZeroShiftValueErrorStr));
                        //示值误差
                        profile.Data.Add(new NPOIValue(sheetName, 11, 20, instrument_100700.MaxReadingErrorStr));
                        //回程误差
                        profile.Data.Add(new NPOIValue(sheetName, 13, 20, instrument_100700.MaxHysteresisErrorStr));
                        //稳定性考核
                        profile.Data.Add(new NPOIValue(sheetName, 15, 20, instrument_100700.StabilityFinalValueErrorStr));
                        //控制稳定度
                        profile.Data.Add(new NPOIValue(sheetName, 17, 20, instrument_100700.MaxControlStabilityString));
                        //超调量
                        profile.Data.Add(new NPOIValue(sheetName, 19, 20, instrument_100700.MaxOverUnderShootPercentString));
                        //稳定持续时间
                        profile.Data.Add(new NPOIValue(sheetName, 21, 20, instrument_100700.StableDurationTimeResultString));
                        //控制响应时间
                        profile.Data.Add(new NPOIValue(sheetName, 23, 20, instrument_100700.MaxControlResponseTimeString));

                        //绝缘电阻观察值
                        profile.Data.Add(new NPOIValue(sheetName, 24, 20, instrument_100700.InsulationResistanceValueFinalString));
                        //绝缘电阻
                        profile.Data.Add(new NPOIValue(sheetName, 25, 20, instrument_100700.TestItemOfInsulationResistance));
                        //密封性
                        profile.Data.Add(new NPOIValue(sheetName, 26, 20, instrument_100700.TestItemOfTightness));
                        //测试下限功能
                        profile.Data.Add(new NPOIValue(sheetName, 27, 20, instrument_100700.TestFuncTestResult));
                        //测试上限功能
                        profile.Data.Add(new NPOIValue(sheetName, 28, 20, instrument_100700.ControlFuncTestResult));

                        //检定结果
                        profile.Data.Add(new NPOIValue(sheetName, 29, 20, instrument_100700.TestResult));

                        // Resets the counter for the two-column set-point table.
                        i = 0;
                        if (instrument_100700.SetPointResult != null &&
                            instrument_100700.SetPointResult.Count > 0)
                        {
                            // One row per set-point result: the bound set point goes to second
                            // coordinate 23 and the averaged stability value to 24. For example,
                            // three results occupy first coordinates 2, 3 and 4.
                            foreach (var item in instrument_100700.SetPointResult)
                            {
                                //对应上限考核点
                                profile.Data.Add(new NPOIValue(sheetName, 2 + i, 23, item.CalibrationPoint.BindingSetPoint));

                                //升压全量程稳定性
                                profile.Data.Add(new NPOIValue(sheetName, 2 + i, 24, item.AverageValueOfAscDescAverageString));
                                // Without this increment every set point would be queued at the
                                // same position, first coordinate 2.
                                i++;
                            }
                        }
                        break;
                    //100800 无创血压计
                    case UUTTypeConstant.P_SPHYGMOMANOMETER:
                        // The summary positions here are not in ascending order. Indicator
                        // smoothness goes to 19 while reading error goes to 15, so the Add calls
                        // below are listed by item, not by row.
                        var instrument_100800 = data as JJG270_2008_TestData;

                        if (instrument_100800 == null)
                        {
                            return;
                        }
                       
                        // Only the reading-error message has a blank fallback in this branch; the
                        // other summary values are written as the record holds them.
                        if (string.IsNullOrEmpty(instrument_100800.ReadingErrorResultMessage))
                        {
                            instrument_100800.ReadingErrorResultMessage = instrument_100800.TestItemOfReadingError.ToString();
                        }

                        //外观检查
                        profile.Data.Add(new NPOIValue(sheetName, 7, 20, instrument_100800.TestItemOfAppearanceCheck));
                        //示值平稳性
                        profile.Data.Add(new NPOIValue(sheetName, 19, 20, instrument_100800.TestItemOfIndicatorSmothness));
                        //按零位标志设定偏差
                        profile.Data.Add(new NPOIValue(sheetName, 11, 20, instrument_100800.TestItemOfIsPassZeroError));
                        //示值误差
                        profile.Data.Add(new NPOIValue(sheetName, 15, 20, instrument_100800.ReadingErrorResultMessage));
                        //密封性
                        profile.Data.Add(new NPOIValue(sheetName, 9, 20, instrument_100800.TestItemOfLeakproofness));
                        //灵敏度要求（气动固定套筒）（电动固定套筒）
                        profile.Data.Add(new NPOIValue(sheetName, 13, 20, instrument_100800.TestItemOfSensitivity));

                        //示值误差允许值标准
                        profile.Data.Add(new NPOIValue(sheetName, 16, 20, instrument_100800.ToleranceOfReadingStr));
                        //示值误差最大值
                        profile.Data.Add(new NPOIValue(sheetName, 17, 20, instrument_100800.MaxReadingErrorStr));

                        //检定结果
                        profile.Data.Add(new NPOIValue(sheetName, 28, 20, instrument_100800.TestResult));
                        // Resets the counter for this branch's four-column table of reference and
                        // displayed values.
                        i = 0;
                        if (instrument_100800.PressureData != null &&
                            instrument_100800.PressureData.Count > 0)
                        {
                            // Each pressure point writes sequence, set point, reference value and
                            // displayed value at second coordinates 27 to 30. There are no
                            // ascending, descending or tapping columns in this branch.
                            foreach (var item in instrument_100800.PressureData)
                            {
                                //校准点序号
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 27, item.CalibrationPoint.SequenceNumber));

                                //校准点设定压力值
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 28, item.CalibrationPoint.SetPoint));

                                //标准压力计
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 29, item.RefValueString));

                                //显示仪
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 30, item.UUTValueString));
                                i++;
                            }
                        }
                        // Leaves the switch once all point rows are queued.
                        break;
                    //100900压力调节器
                    case UUTTypeConstant.P_PRESSURE_REGULATOR:
                        // The record holds two nested test-data sets, HighTestData and
                        // LowTestData. Both are filled and written, the high set first and then
                        // the low set, each with its own summary block and its own point table.
                        var instrument_100900 = data as Cal2.DomainModel.Calibration.TestData.JJF1328_2011_TestData;

                        if (instrument_100900 == null)
                        {
                            return;
                        }
                        // The blank-fill is applied separately to the high set's three messages.
                        // These updates are written into the nested HighTestData object of the
                        // caller's record.
                        if (string.IsNullOrEmpty(instrument_100900.HighTestData.ReadingErrorResultMessage))
                        {
                            instrument_100900.HighTestData.ReadingErrorResultMessage = instrument_100900.HighTestData.TestItemOfReadingError.ToString();
                        }
                        //回程误差说明
                        if (string.IsNullOrEmpty(instrument_100900.HighTestData.HysteresisErrorResultMessage))
                        {
                            instrument_100900.HighTestData.HysteresisErrorResultMessage = instrument_100900.HighTestData.TestItemOfHysteresisError.ToString();
                        }
                        //轻敲位移说明
                        if (string.IsNullOrEmpty(instrument_100900.HighTestData.TappedChangesResultMessage))
                        {
                            instrument_100900.HighTestData.TappedChangesResultMessage = instrument_100900.HighTestData.TestItemOfTappedChanges.ToString();
                        }

                        // Same three blank-fill rules, now for the low set. The two sets never
                        // share message text, because each is filled from its own test items.
                        if (string.IsNullOrEmpty(instrument_100900.LowTestData.ReadingErrorResultMessage))
                        {
                            instrument_100900.LowTestData.ReadingErrorResultMessage = instrument_100900.LowTestData.TestItemOfReadingError.ToString();
                        }
                        //回程误差说明
                        if (string.IsNullOrEmpty(instrument_100900.LowTestData.HysteresisErrorResultMessage))
                        {
                            instrument_100900.LowTestData.HysteresisErrorResultMessage = instrument_100900.LowTestData.TestItemOfHysteresisError.ToString();
                        }
                        //轻敲位移说明
                        if (string.IsNullOrEmpty(instrument_100900.LowTestData.TappedChangesResultMessage))
                        {
                            instrument_100900.LowTestData.TappedChangesResultMessage = instrument_100900.LowTestData.TestItemOfTappedChanges.ToString();
                        }
                        //压力管道气密性
                        profile.Data.Add(new NPOIValue(sheetName, 7, 20, instrument_100900.TestItemOfTightnessCheck));
                        //安全阀排放特性检验
                        profile.Data.Add(new NPOIValue(sheetName, 9, 20, instrument_100900.TestItemOfSafetyValveCheck));
                        //按零位标志设定偏差
                        profile.Data.Add(new NPOIValue(sheetName, 12, 20, instrument_100900.HighTestData.TestItemOfIsPassZeroError));
                        //示值误差
                        profile.Data.Add(new NPOIValue(sheetName, 13, 20, instrument_100900.HighTestData.ReadingErrorResultMessage));
                        //回程误差
                        profile.Data.Add(new NPOIValue(sheetName, 14, 20, instrument_100900.HighTestData.HysteresisErrorResultMessage));
                        //轻敲位移度
                        profile.Data.Add(new NPOIValue(sheetName, 15, 20, instrument_100900.HighTestData.TappedChangesResultMessage));
                        //示值平稳性
                        profile.Data.Add(new NPOIValue(sheetName, 16, 20, instrument_100900.HighTestData.TestItemOfIndicatorSmothness));
                        //5kpa按零位标志设定偏差
                        profile.Data.Add(new NPOIValue(sheetName, 21, 20, instrument_100900.LowTestData.TestItemOfIsPassZeroError));
                        //示值误差
                        profile.Data.Add(new NPOIValue(sheetName, 22, 20, instrument_100900.LowTestData.ReadingErrorResultMessage));
                        //回程误差
                        profile.Data.Add(new NPOIValue(sheetName, 23, 20, instrument_100900.LowTestData.HysteresisErrorResultMessage));
                        //轻敲位移度
                        profile.Data.Add(new NPOIValue(sheetName, 24, 20, instrument_100900.LowTestData.TappedChangesResultMessage));
                        //示值平稳性
                        profile.Data.Add(new NPOIValue(sheetName, 25, 20, instrument_100900.LowTestData.TestItemOfIndicatorSmothness));
                        //检定结果
                        profile.Data.Add(new NPOIValue(sheetName, 28, 20, instrument_100900.TestResult));
                        // Resets the counter before the high set's table.
                        i = 0;
                        if (
                             instrument_100900.HighTestData.PressureData != null
                             && instrument_100900.HighTestData.PressureData.Count > 0)
                        {
                            // The high set's points fill second coordinates 27 to 32, one row per
                            // point, starting at first coordinate 3.
                            foreach (var item in instrument_100900.HighTestData.PressureData)
                            {
                                //校准点序号
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 27, item.CalibrationPoint.SequenceNumber));

                                //校准点设定压力值
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 28, item.CalibrationPoint.SetPoint));

                                //输入仪器
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 29, item.AscRefValueString));

                                //输出仪器
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 30, item.DescRefValueString));

                                //升程轻敲位移
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 31, item.AscTappedValueString));

                                //降程轻敲位移
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 32, item.DescTappedValueString));
                                i++;
                            }
                        }
                        // The counter is reset again so the low set's table also starts at first
                        // coordinate 3. Both tables share the same rows and are kept apart only by
                        // their columns.
                        i = 0;
                        if (
                             instrument_100900.LowTestData.PressureData != null
                             && instrument_100900.LowTestData.PressureData.Count > 0)
                        {
                            // The low set's points fill second coordinates 33 to 38. For example,
                            // its first point sits at (3, 33) beside the high set's first point at
                            // (3, 27). If the two lists differ in length, one table simply runs
                            // longer than the other.
                            foreach (var item in instrument_100900.LowTestData.PressureData)
                            {
                                //校准点序号
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 33, item.CalibrationPoint.SequenceNumber));

                                //校准点设定压力值
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 34, item.CalibrationPoint.SetPoint));

                                //输入仪器
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 35, item.AscRefValueString));

                                //输出仪器
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 36, item.DescRefValueString));

                                //升程轻敲位移
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 37, item.AscTappedValueString));

                                //降程轻敲位移
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 38, item.DescTappedValueString));
                                i++;
                            }
                        }
                        break;

                    //1001000 车用压力传感器
                    case UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE:
                        // Writes reading-error details in two pairs: tolerance and maximum at (16,
                        // 20) and (17, 20), and a common tolerance and maximum at (26, 20) and
                        // (27, 20). Like the blood-pressure branch, its summary Adds are not in
                        // row order.
                        var instrument_1001000 = data as Cal2.DomainModel.Calibration.TestData.JJG193_2007_TestData;

                        if (instrument_1001000 == null)
                        {
                            return;
                        }
                        
                        // Only the reading-error message is filled from its test item when blank;
                        // the filled value stays on the record.
                        if (string.IsNullOrEmpty(instrument_1001000.ReadingErrorResultMessage))
                        {
                            instrument_1001000.ReadingErrorResultMessage = instrument_1001000.TestItemOfReadingError.ToString();
                        }

                        //外观检查
                        profile.Data.Add(new NPOIValue(sheetName, 7, 20, instrument_1001000.TestItemOfAppearanceCheck));
                        //示值平稳性
                        profile.Data.Add(new NPOIValue(sheetName, 19, 20, instrument_1001000.TestItemOfIndicatorSmothness));
                        //气密性
                        profile.Data.Add(new NPOIValue(sheetName, 21, 20, instrument_1001000.TestItemOfDoublePipeConnectivity));
                        //振动力耐久
                        profile.Data.Add(new NPOIValue(sheetName, 23, 20, instrument_1001000.TestItemOfVibrationDurability));
                        //零位示值
                        profile.Data.Add(new NPOIValue(sheetName, 11, 20, instrument_1001000.TestItemOfIsPassZeroError));
                        //示值误差
                        profile.Data.Add(new NPOIValue(sheetName, 15, 20, instrument_1001000.ReadingErrorResultMessage));


                        //计量器具准确度等级
                        profile.Data.Add(new NPOIValue(sheetName, 16, 20, instrument_1001000.ToleranceOfReadingStr));
                        //示值误差最大值
                        profile.Data.Add(new NPOIValue(sheetName, 17, 20, instrument_1001000.MaxReadingErrorStr));
                        //允许误差
                        profile.Data.Add(new NPOIValue(sheetName, 26, 20, instrument_1001000.ToleranceOfReadingCommonStr));
                        //示值误差最大值
                        profile.Data.Add(new NPOIValue(sheetName, 27, 20, instrument_1001000.MaxReadingErrorCommonStr));


                        //检定结果
                        profile.Data.Add(new NPOIValue(sheetName, 28, 20, instrument_1001000.TestResult));
                        // Resets the counter for the six-column point table, which has the same
                        // layout as the first dial-gauge branch.
                        i = 0;
                        if (instrument_1001000.PressureData != null &&
                        instrument_1001000.PressureData.Count > 0)
                        {
                            // One row per pressure point, at second coordinates 27 to 32. Every
                            // entry is written, with no cycle filter, so repeated cycles in
                            // PressureData each get their own row.
                            foreach (var item in instrument_1001000.PressureData)
                            {
                                //校准点序号
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 27, item.CalibrationPoint.SequenceNumber));

                                //校准点设定压力值
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 28, item.CalibrationPoint.SetPoint));

                                //显示仪升程
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 29, item.AscRefValueString));

                                //显示仪降程
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 30, item.DescRefValueString));

                                //轻敲位移升程
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 31, item.AscTappedValueString));

                                //轻敲位移降程
                                profile.Data.Add(new NPOIValue(sheetName, 3 + i, 32, item.DescTappedValueString));
                                i++;
                            }
                        }
                        break;

                    //1001100 电接点精密压力表
                    case UUTTypeConstant.P_IPCONVERTERS:
                        // This branch has no point table. It writes paired tolerance and maximum
                        // strings for reading error and hysteresis under their result messages,
                        // followed by the air-pressure-change item.
                        var instrument_1001100 = data as Cal2.DomainModel.Calibration.TestData.JJG23_1989_TestData;

                        if (instrument_1001100 == null)
                        {
                            return;
                        }
                        
                        // Reading and hysteresis messages are filled from their test items when
                        // blank, and the filled text is saved on the record.
                        if (string.IsNullOrEmpty(instrument_1001100.ReadingErrorResultMessage))
                        {
                            instrument_1001100.ReadingErrorResultMessage = instrument_1001100.TestItemOfReadingError.ToString();
                        }
                        //回程误差说明
                        if (string.IsNullOrEmpty(instrument_1001100.HysteresisErrorResultMessage))
                        {
                            instrument_1001100.HysteresisErrorResultMessage = instrument_1001100.TestItemOfHysteresisError.ToString();
                        }

                        //外观检查
                        profile.Data.Add(new NPOIValue(sheetName, 7, 20, instrument_1001100.TestItemOfAppearanceCheck));
                        //绝缘电阻
                        profile.Data.Add(new NPOIValue(sheetName, 9, 20, instrument_1001100.TestItemOfInsulationResistance));
                        //示值误差
                        profile.Data.Add(new NPOIValue(sheetName, 11, 20, instrument_1001100.ReadingErrorResultMessage));
                        //示值误差准确度等级
                        profile.Data.Add(new NPOIValue(sheetName, 12, 20, instrument_1001100.ToleranceOfReadingStr));
                        //示值误差最大值
                        profile.Data.Add(new NPOIValue(sheetName, 13, 20, instrument_1001100.MaxReadingErrorStr));
                        //回程误差
                        profile.Data.Add(new NPOIValue(sheetName, 15, 20, instrument_1001100.HysteresisErrorResultMessage));
                        //准确度等级
                        profile.Data.Add(new NPOIValue(sheetName, 16, 20, instrument_1001100.ToleranceOfHysteresisErrorStr));
                        //回程误差最大值
                        profile.Data.Add(new NPOIValue(sheetName, 17, 20, instrument_1001100.MaxHysteresisErrorStr));
                        //气压变化对示值的影响
                        profile.Data.Add(new NPOIValue(sheetName, 19, 20, instrument_1001100.TestItemOfAirPressureChange));


                        //检定结果
                        profile.Data.Add(new NPOIValue(sheetName, 28, 20, instrument_1001100.TestResult));

                        // Last case of the switch. After this break the method returns with all of
                        // this branch's entries appended to profile.Data.
                        break;
                }
            }
            #endregion
        }
    }
}
