/*
 * Imports a scanned APC-2 pressure dial gauge task into the shared calibrationRecord, as either a
 * dial pressure gauge record or a precision pressure gauge record. Each branch fills the UUT info
 * first, then calls InitCalibrationRecordCommonPart, sets the tapped-changes item under JJG, and
 * passes an accuracy that matches no listed class to SaveCustomAccuracy. It then converts the
 * as-found and as-left results into test data before SaveForDataCenter stores the record.
 * InitPressureDialGaugeTestData turns one result set into ascending and descending set-point
 * readings per cycle, and it also writes that run's date and environment into the record. Any
 * exception during an import goes to ImportErrorMessage with the instrument name and is not
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.Comm.Devices.DPC2;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Util;

using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    /// <summary>
    /// Task import for APC-2 instrument
    /// </summary>
    public partial class APC2TaskImportViewModel : TaskImportBaseViewModel
    {
        #region Import concrete task

        /// <summary>
        /// Fills calibrationRecord for one scanned task and saves it. InliCommonRecord runs first
        /// so that the common properties exist before the branch-specific UUT info is attached;
        /// importRecordNos is passed by reference so that SaveForDataCenter can change the caller's
        /// string.
        /// </summary>
        private void ImportPressureDialGaugeCalData(ScanedTask task, ref string importRecordNos)
        {
            try
            {
                #region 获取任务共有属性

                InliCommonRecord(task);

                #endregion

                // If the task's instrument is not a DIPressureDialGauge, apcInstrument is null and
                // the first member access below throws, which ends in the outer catch.
                DIPressureDialGauge apcInstrument = task.Instrument as DIPressureDialGauge;

                DITResultInfo asLeftInstrumentResultData = task.AsLeftResultInfo;
                DITResultInfo asFoundInstrumentResultData = task.AsFoundResultInfo;

                // Only the first error entry sets the accuracy. An accuracy of 1 or more, or a
                // PRIVARA build, selects the dial gauge record, and anything else selects the
                // precision gauge record.
                double accuracy = GetTolerance(apcInstrument.TError.Errors[0]);
                // Always passed as false. InitPressureDialGaugeTestData works out its own value
                // from the process mode, and because the parameter is by value, this local stays
                // false.
                bool isOneWay = false;
                // Tapping defaults to on when neither result has process settings. When both
                // results have settings, the as-found settings win over the as-left ones.
                bool isTapped = true;

                if (asFoundInstrumentResultData != null && asFoundInstrumentResultData.TestInfo.ProcessSetting != null)
                    isTapped = (asFoundInstrumentResultData.TestInfo.ProcessSetting as DITDialGaugeProcessTestSettings).TapEnable;
                else if (asLeftInstrumentResultData != null && asLeftInstrumentResultData.TestInfo.ProcessSetting != null)
                    isTapped = (asLeftInstrumentResultData.TestInfo.ProcessSetting as DITDialGaugeProcessTestSettings).TapEnable;

                // 压力表
                if (accuracy >= 1 || ACalProductInfo.Company == CompanyName.PRIVARA)
                {
                    #region 压力表
                    ///记录单类型
                    calibrationRecord.UUTInfo = new DialPressureGaugeInfo
                    {
                        UUTType = UUTTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE).FirstOrDefault(),
                        UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS),
                        UUTName = apcInstrument.Name,
                        UUTID = apcInstrument.ID.ToString("N"),
                        StopPin = true,
                        Model = apcInstrument.Model
                    };
                    //盘式压力表的量程
                    double lowRangeValue = apcInstrument.InputRange.LRV;
                    double highRangeValue = apcInstrument.InputRange.URV;
                    // The scale division is rounded to three decimals before it becomes the
                    // resolution, e.g. 0.0200004 becomes 0.02.
                    double res = Math.Round(apcInstrument.ScaleDivision, 3);        //盘式压力表的分度值

                    (calibrationRecord.UUTInfo as PressureGaugeInfo).Range
                        = new Cal2.MetrologyBase.PressureRange(lowRangeValue, highRangeValue, apcInstrument.InputRange.Unit.Name);

                    (calibrationRecord.UUTInfo as PressureGaugeInfo).Resolution = res;

                    // Runs only after the UUT type, range and resolution are set, and before
                    // UUTConfiguration and CalibrationItemConfig are read below.
                    InitCalibrationRecordCommonPart(task);

                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        // All is used only to run the setter on every item coded "TappedChanges".
                        // The lambda returns true so that enumeration does not stop after the
                        // first item. A gauge tested without tapping marks the item as never
                        // calibrated.
                        if (isTapped)
                            calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                            {
                                t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                                return true;
                            });
                        else
                            calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                            {
                                t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                return true;
                            });
                    }

                    // 选择精度等级
                    try
                    {
                        // First throws when no listed accuracy lies within 0.00001 of the gauge's
                        // FS percent, and the catch then saves that value as a custom accuracy
                        // under "DialPressureGauge". The value d itself is not used, and the catch
                        // handles any exception from this lookup.
                        double d = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.AsEnumerable()
                            .Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                    }
                    catch
                    {
                        SaveCustomAccuracy
                            (GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList,
                            (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent, "DialPressureGauge");
                    }

                    // 校准项1  DialPressureGaugeTestData
                    if (asFoundInstrumentResultData != null && _IsSelectedAsFound)
                    {
                        // 导入外检数据
                        calibrationRecord.AsFoundData = InitPressureDialGaugeTestData(asFoundInstrumentResultData, apcInstrument, isTapped, isOneWay);
                    }
                    else
                    {
                        // As-found data is built only when as-found results exist and the as-found
                        // option is selected. Otherwise the record's as-found data is set to null.
                        calibrationRecord.AsFoundData = null;
                    }

                    // As-left is built after as-found. When both are imported, the calibration
                    // date, temperature and humidity left in the record therefore come from the
                    // as-left run.
                    if (asLeftInstrumentResultData != null && _IsSelectedAsLeft)
                    {
                        // 导入内检数据
                        calibrationRecord.AsLeftData = InitPressureDialGaugeTestData(asLeftInstrumentResultData, apcInstrument, isTapped, isOneWay);
                    }
                    else
                    {
                        calibrationRecord.AsLeftData = null;
                    }

                    // Stores the finished dial gauge record, keyed by the scanned instrument.
                    SaveForDataCenter(task.Instrument, ref importRecordNos);

                    #endregion
                }
                else //精密压力表
                {
                    #region 精密压力表

                    ///记录单类型
                    calibrationRecord.UUTInfo = new PrecisionPressureGaugeInfo
                    {
                        UUTType = UUTTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE).FirstOrDefault(),
                        UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS),
                        UUTName = apcInstrument.Name,
                        UUTID = apcInstrument.ID.ToString("N"),
                        StopPin = true,
                        Model = apcInstrument.Model
                    };

                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).PrecisionGaugeType = PrecisionPressureGaugeType.CommonPrecisionGauge;
                    // The gauge type starts as the common precision gauge. A ReadoutFormat of 0
                    // keeps it, and any other value selects the 300-box type. As-found settings
                    // take precedence over as-left ones.
                    if (asFoundInstrumentResultData != null && asFoundInstrumentResultData.TestInfo.ProcessSetting != null)
                    {
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).PrecisionGaugeType =
                            (asFoundInstrumentResultData.TestInfo.ProcessSetting as DITDialGaugeProcessTestSettings).ReadoutFormat == 0 ?
                            PrecisionPressureGaugeType.CommonPrecisionGauge : PrecisionPressureGaugeType.PrecisionGauge300Box;
                    }
                    else if (asLeftInstrumentResultData != null && asLeftInstrumentResultData.TestInfo.ProcessSetting != null)
                    {
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).PrecisionGaugeType =
                            (asLeftInstrumentResultData.TestInfo.ProcessSetting as DITDialGaugeProcessTestSettings).ReadoutFormat == 0 ?
                            PrecisionPressureGaugeType.CommonPrecisionGauge : PrecisionPressureGaugeType.PrecisionGauge300Box;
                    }
                    //盘式压力表的量程
                    double lowRangeValue = apcInstrument.InputRange.LRV;
                    double highRangeValue = apcInstrument.InputRange.URV;
                    // Rounded to three decimals, as in the dial gauge branch.
                    double res = Math.Round(apcInstrument.ScaleDivision, 3);        //盘式压力表的分度值

                    (calibrationRecord.UUTInfo as PressureGaugeInfo).Range
                        = new Cal2.MetrologyBase.PressureRange(lowRangeValue, highRangeValue, apcInstrument.InputRange.Unit.Name);

                    (calibrationRecord.UUTInfo as PressureGaugeInfo).Resolution = res;

                    (calibrationRecord.UUTInfo as PressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;


                    // Unlike the dial gauge branch, the precision record also receives the global
                    // default service condition before the common part is initialised.
                    InitCalibrationRecordCommonPart(task);

                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        if (isTapped)
                            calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                            {
                                t.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                                return true;
                            });
                        else
                            calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                            {
                                t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                return true;
                            });
                    }

                    // 选择精度等级
                    try
                    {
                        // Same lookup as the dial gauge branch, but against the precision gauge
                        // accuracy list. An unmatched value is saved under
                        // "PrecisionPressureGauge".
                        double d = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.AsEnumerable()
                            .Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                    }
                    catch
                    {
                        SaveCustomAccuracy
                            (GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList,
                            (calibrationRecord.UUTInfo as PressureGaugeInfo).Accuracy.FSPercent, "PrecisionPressureGauge");
                    }

                    // 校准项1  DialPressureGaugeTestData
                    if (asFoundInstrumentResultData != null && _IsSelectedAsFound)
                    {
                        // 导入外检数据
                        calibrationRecord.AsFoundData = InitPrecisionPressureGaugeTestData(asFoundInstrumentResultData, apcInstrument, isTapped, isOneWay);
                    }
                    else
                    {
                        calibrationRecord.AsFoundData = null;
                    }

                    // As with the dial gauge, as-left is built after as-found and is cleared when
                    // it is not selected or absent.
                    if (asLeftInstrumentResultData != null && _IsSelectedAsLeft)
                    {
                        // 导入内检数据
                        calibrationRecord.AsLeftData = InitPrecisionPressureGaugeTestData(asLeftInstrumentResultData, apcInstrument, isTapped, isOneWay);
                    }
                    else
                    {
                        calibrationRecord.AsLeftData = null;
                    }


                    SaveForDataCenter(task.Instrument, ref importRecordNos);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Reports the failure against the instrument's name. The record may be partly
                // filled at this point and is not saved.
                ImportErrorMessage(ex, task.Instrument.Name);
            }
        }

        /// <summary>
        /// Builds dial gauge test data from one result set, as-found or as-left. It overwrites the
        /// record's calibration date, temperature, temperature unit and humidity with that run's
        /// values. It then builds a profile from the configured test points and appends each
        /// cycle's readings to SourcePressureData. The caller must have set the UUT info and its
        /// range first.
        /// </summary>
        private DialPressureGauge_TestData InitPressureDialGaugeTestData(DITResultInfo instrumentResultData, DIPressureInstrument instrumentInfo, bool isTapped, bool isOneWay)
        {
            // These first collections are replaced at the start of every cycle. Only the per-cycle
            // instances feed the test data.
            ObservableCollection<DialPressureGaugeSetPointData> setPointDataListOther = new ObservableCollection<DialPressureGaugeSetPointData>();
            ObservableCollection<DialPressureGaugeSetPointData> setPointDataListSelf = new ObservableCollection<DialPressureGaugeSetPointData>();

            calibrationRecord.CalibrationInfo.CalibrationDate = instrumentResultData.ExecuteDateTime;
            calibrationRecord.CalibrationInfo.Temperature = instrumentResultData.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = Selbera.Domain.Unit.Parse(instrumentResultData.TempUnitID).Display;
            calibrationRecord.CalibrationInfo.Humidity = instrumentResultData.Humidity.ToString();

            // SetPointNumber counts the non-negative set values and NegativeSetPointNumber the
            // negative ones. For example, set values -0.1, 0, 5 and 10 give 3 and 1.
            PressureCalibrationProfile profile = new PressureCalibrationProfile
                                       {
                                           Range = (calibrationRecord.UUTInfo as PressureGaugeInfo).Range,
                                           IsTapping = isTapped,
                                           SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue >= 0).Count(),
                                           NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue < 0).Count(),
                                           Points = new ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>(),
                                       };
            #region 计量特性的设定值

            for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
            {
                // Profile points are rounded to seven decimals with RoundDouble45, numbered from
                // 1. The per-cycle points below keep the unrounded SetValue.
                CalibrationPointInfo calPointInfo = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue,7))
                                {
                                    Unit = instrumentInfo.InputRange.Unit.Name,
                                    SequenceNumber = i + 1
                                };
                profile.Points.Add(calPointInfo);
            }
            #endregion

            // The cycle count equals Repeats, the same count that drives the reading loop below.
            profile.Cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;

            DialPressureGauge_TestData testData =
                new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo,
                    profile, GlobalParam.Instance.DialPressureGauge.Accuracy);

            // A ProcessMode of 0 means the run went both up and down; any other value means one
            // way. This replaces whatever value was passed in.
            isOneWay = instrumentResultData.TestInfo.ProcessSetting.ProcessMode == 0 ? false : true;

            int cycleCout = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            // With Repeats of 0 no readings are added, and the test data holds only the profile.
            for (int cycleIndex = 0; cycleIndex < cycleCout; cycleIndex++)
            {
                setPointDataListOther = new ObservableCollection<DialPressureGaugeSetPointData>();
                setPointDataListSelf = new ObservableCollection<DialPressureGaugeSetPointData>();

                DITResultProcessPointList processPoints = instrumentResultData.ResultData.ProcessPointList;
                // A cycle's readings are those whose RepeatIndex equals the zero-based cycle
                // index.
                List<DITResultProcessPoint> point = processPoints.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();
                DITResultProcessPoint refPoint = null;

                for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
                {
                    CalibrationPointInfo calPointInfo = new CalibrationPointInfo
                    {
                        SequenceNumber = i + 1,
                        Unit = instrumentInfo.InputRange.Unit.Name,
                        SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue
                    };

                    // The ascending and descending entries for a set point share the same
                    // calPointInfo object.
                    DialPressureGaugeSetPointData setPointDataOfUp = new DialPressureGaugeSetPointData(testData, calPointInfo);
                    DialPressureGaugeSetPointData setPointDataOfBack = new DialPressureGaugeSetPointData(testData, calPointInfo);

                    // Ascending readings have direction 0. The match uses exact double equality
                    // between the reading's SetValue and the set point, so a reading whose
                    // SetValue differs at all is not found.
                    DITResultProcessPoint upPoint = point.Where(t => t.ProcessDirection == 0 && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();

                    // In one-way mode the descending entry reuses the ascending reading, so both
                    // entries carry identical values.
                    if (isOneWay)
                        refPoint = upPoint;
                    else
                        refPoint = point.Where(t => t.ProcessDirection == ProcessDirection.Descending && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();


                    setPointDataOfUp.SequenceNumber = i + 1;
                    // Descending entries are numbered from the far end. With 3 points, ascending
                    // entries get 1, 2, 3, and the descending entries for i = 0, 1, 2 get 6, 5, 4.
                    // Once that list is added in reverse, the sequence runs on from 4 to 6.
                    setPointDataOfBack.SequenceNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count * 2 - i;
                    setPointDataOfUp.CycleIndex = cycleIndex + 1;
                    setPointDataOfBack.CycleIndex = cycleIndex + 1;
                    setPointDataOfUp.CalibrationPoint = calPointInfo;
                    setPointDataOfBack.CalibrationPoint = calPointInfo;

                    // A missing reading is stored as NaN rather than skipped, so every set point
                    // keeps both entries.
                    setPointDataOfUp.RefValue = upPoint != null ? upPoint.InputValue : double.NaN;
                    setPointDataOfBack.RefValue = refPoint != null ? refPoint.InputValue : double.NaN;

                    setPointDataOfUp.NotTappedUUTValue = upPoint != null ? upPoint.OutputValue : double.NaN;
                    setPointDataOfBack.NotTappedUUTValue = refPoint != null ? refPoint.OutputValue : double.NaN;

                    // The tapped reading comes from OutputSecondValue. For a gauge tested without
                    // tapping, OutputValue fills both the tapped and untapped fields.
                    if (isTapped)
                    {
                        setPointDataOfUp.TappedUUTValue = upPoint != null ? upPoint.OutputSecondValue : double.NaN;
                        setPointDataOfBack.TappedUUTValue = refPoint != null ? refPoint.OutputSecondValue : double.NaN;
                    }
                    else
                    {
                        setPointDataOfUp.TappedUUTValue = upPoint != null ? upPoint.OutputValue : double.NaN;
                        setPointDataOfBack.TappedUUTValue = refPoint != null ? refPoint.OutputValue : double.NaN;
                    }  

                    setPointDataListOther.Add(setPointDataOfUp);
                    setPointDataListSelf.Add(setPointDataOfBack);
                }

                // Only ISO17025 combined with one-way mode stores the ascending list alone. JJG in
                // one-way mode still uses the symmetric layout, with descending entries that copy
                // the ascending readings.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && isOneWay)
                {
                    testData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                    for (int i = 0; i < setPointDataListOther.Count; i++)
                    {
                        testData.SourcePressureData.Add(setPointDataListOther[i]);
                    }
                }
                else
                {
                    testData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                    for (int i = 0; i < setPointDataListOther.Count; i++)
                    {
                        testData.SourcePressureData.Add(setPointDataListOther[i]);
                    }
                    // Descending entries are added in reverse so that each cycle runs up to the
                    // top point and back down. Set values 0, 5 and 10 give the order 0, 5, 10, 10,
                    // 5, 0, and the cycles follow one after another.
                    for (int i = setPointDataListSelf.Count - 1; i > -1; i--)
                    {
                        testData.SourcePressureData.Add(setPointDataListSelf[i]);
                    }
                }
            }

            // The profile's division method ends as the value set in the last cycle. Every cycle
            // sets the same value, since the standard and the mode do not change inside the loop.
            return testData;
        }
        #endregion
    }
}
